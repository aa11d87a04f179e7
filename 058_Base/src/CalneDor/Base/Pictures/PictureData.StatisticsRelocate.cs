/*
 * Computes per-plane statistics over pixel data stored as a 3-D array indexed [plane, row,
 * column]. These are the mean of an inclusive rectangle, a median taken as the median of row
 * medians, and a linear transform built from the minimum and maximum values. The element type
 * depends on BitDepth and IsSigned: signed 8-bit uses short, signed 16-bit uses int, 32-bit uses
 * float and 64-bit uses double. Relocate moves the data between host memory, a binary cache file
 * and GPU devices. It reads the source into a host array held in a shared DownloadContext, then
 * writes that array to the target location. The GPU kernels at the end fill every plane of each
 * pixel whose mask value matches.
 */
using System;
using Cudafy;
using CalneDor.Core;
using JetBrains.Annotations;
using CalneDor.Core.Collections;
using CalneDor.Core.Gpu;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Math;
using CalneDor.Core.Jobs;

namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Classe para armazenar os dados de imagem.
    /// </summary>
    public sealed partial class PictureData
    {
        #region Methods

        /// <summary>
        /// Obtém o valor médio em cada plano, em uma região da imagem.
        /// </summary>
        [NotNull]
        public double[] GetMean(IntegerBounds bounds)
        {
            // Data is read directly below, so the picture must not be in the cached state when
            // this runs.
            Checks.CheckFalse(IsCached);
            // The rectangle must lie inside the picture, because the loops below index Data at
            // every row and column it covers without further range checks.
            Checks.CheckTrue(new IntegerBounds(Width, Height).Contains(bounds));

            // The loops use <= on Right and Bottom, so both edges are included; bounds Left=0,
            // Right=1, Top=0, Bottom=1 visits four pixels, and each plane's sum is divided by
            // bounds.Area.
            var left = bounds.Left;
            var right = bounds.Right;
            var top = bounds.Top;
            var bottom = bounds.Bottom;
            var area = bounds.Area;
            // One mean per plane, in the same order as the first dimension of Data.
            var mediaValues = new double[Planes];

            switch (BitDepth)
            {
                case BitDepth.Bpp8:
                    if (IsSigned)
                    {
                        // Signed 8-bit pictures keep their samples in short arrays; the cast
                        // throws InvalidCastException if Data holds any other element type.
                        var data = (short[ , , ]) Data;
                        for (var p = 0; p < Planes; p++)
                        {
                            // The 8-bit sums are kept in int; the cast to double before dividing
                            // keeps the fraction, so values 1, 2, 2, 2 over an area of 4 give 1.75
                            // rather than 1.
                            var media = 0;
                            for (var i = top; i <= bottom; i++)
                                for (var j = left; j <= right; j++)
                                    media += data[p, i, j];
                            mediaValues[p] = (double) media / area;
                        }
                    }
                    else
                    {
                        var data = (byte[ , , ]) Data;
                        for (var p = 0; p < Planes; p++)
                        {
                            var media = 0;
                            for (var i = top; i <= bottom; i++)
                                for (var j = left; j <= right; j++)
                                    media += data[p, i, j];
                            mediaValues[p] = (double) media / area;
                        }
                    }
                    break;
                case BitDepth.Bpp16:
                    if (IsSigned)
                    {
                        var data = (int[ , , ]) Data;
                        for (var p = 0; p < Planes; p++)
                        {
                            // The 16-bit branches accumulate in long instead of int, giving the
                            // sum a much wider range before the division.
                            var media = 0L;
                            for (var i = top; i <= bottom; i++)
                                for (var j = left; j <= right; j++)
                                    media += data[p, i, j];
                            mediaValues[p] = (double) media / area;
                        }
                    }
                    else
                    {
                        var data = (ushort[ , , ]) Data;
                        for (var p = 0; p < Planes; p++)
                        {
                            var media = 0L;
                            for (var i = top; i <= bottom; i++)
                                for (var j = left; j <= right; j++)
                                    media += data[p, i, j];
                            mediaValues[p] = (double) media / area;
                        }
                    }
                    break;
                case BitDepth.Bpp32:
                {
                    var data = (float[ , , ]) Data;
                    for (var p = 0; p < Planes; p++)
                    {
                        // The sum stays in float precision, and only the final quotient is
                        // computed in double.
                        var media = 0.0f;
                        for (var i = top; i <= bottom; i++)
                            for (var j = left; j <= right; j++)
                                media += data[p, i, j];
                        mediaValues[p] = (double) media / area;
                    }
                    break;
                }
                case BitDepth.Bpp64:
                {
                    var data = (double[ , , ]) Data;
                    for (var p = 0; p < Planes; p++)
                    {
                        var media = 0.0;
                        for (var i = top; i <= bottom; i++)
                            for (var j = left; j <= right; j++)
                                media += data[p, i, j];
                        mediaValues[p] = media / area;
                    }
                    break;
                }
                default:
                    // Bit depths other than the four handled above raise an ApplicationException
                    // that names the depth.
                    throw new ApplicationException(string.Format(Strings.Exception_PictureDataNotYetSupported, BitDepth));
            }

            return mediaValues;
        }

        /// <summary>
        /// Obtém o valor mediano em cada plano da imagem.
        /// </summary>
        [NotNull]
        public double[] GetMedian()
        {
            // The whole picture is scanned, with no region argument, and Data is read directly, so
            // the picture must not be cached.
            Checks.CheckFalse(IsCached);

            var planes = Planes;
            var rows = Height;
            var cols = Width;
            var medianValues = new double[planes];
            // Despite its name, this buffer holds one value per row: the median of that row's
            // pixels.
            var medianCols = new double[rows];
            // One row buffer is reused for every row and plane; each row overwrites all of its
            // entries before it is passed by ref to MathUtils.Median.
            var values = new double[cols];

            switch (BitDepth)
            {
                case BitDepth.Bpp8:
                    if (IsSigned)
                    {
                        var data = (short[ , , ]) Data;
                        for (var p = 0; p < planes; p++)
                        {
                            for (var i = 0; i < rows; i++)
                            {
                                for (var j = 0; j < cols; j++)
                                    values[j] = data[p, i, j];
                                medianCols[i] = MathUtils.Median(ref values);
                            }
                            // The plane value is the median of the row medians, not of all pixels.
                            // If Median returns the middle value, rows {1,2,9}, {3,4,5}, {6,7,8}
                            // give row values 2, 4, 7 and a plane value of 4, while the median of
                            // all nine pixels is 5.
                            medianValues[p] = MathUtils.Median(ref medianCols);
                        }
                    }
                    else
                    {
                        var data = (byte[ , , ]) Data;
                        for (var p = 0; p < planes; p++)
                        {
                            for (var i = 0; i < rows; i++)
                            {
                                for (var j = 0; j < cols; j++)
                                    values[j] = data[p, i, j];
                                medianCols[i] = MathUtils.Median(ref values);
                            }
                            medianValues[p] = MathUtils.Median(ref medianCols);
                        }
                    }
                    break;
                case BitDepth.Bpp16:
                    if (IsSigned)
                    {
                        var data = (int[ , , ]) Data;
                        for (var p = 0; p < planes; p++)
                        {
                            for (var i = 0; i < rows; i++)
                            {
                                for (var j = 0; j < cols; j++)
                                    values[j] = data[p, i, j];
                                medianCols[i] = MathUtils.Median(ref values);
                            }
                            medianValues[p] = MathUtils.Median(ref medianCols);
                        }
                    }
                    else
                    {
                        var data = (ushort[ , , ]) Data;
                        for (var p = 0; p < planes; p++)
                        {
                            for (var i = 0; i < rows; i++)
                            {
                                for (var j = 0; j < cols; j++)
                                    values[j] = data[p, i, j];
                                medianCols[i] = MathUtils.Median(ref values);
                            }
                            medianValues[p] = MathUtils.Median(ref medianCols);
                        }
                    }
                    break;
                case BitDepth.Bpp32:
                {
                    var data = (float[ , , ]) Data;
                    for (var p = 0; p < planes; p++)
                    {
                        for (var i = 0; i < rows; i++)
                        {
                            for (var j = 0; j < cols; j++)
                                values[j] = data[p, i, j];
                            medianCols[i] = MathUtils.Median(ref values);
                        }
                        medianValues[p] = MathUtils.Median(ref medianCols);
                    }
                    break;
                }
                case BitDepth.Bpp64:
                {
                    var data = (double[ , , ]) Data;
                    for (var p = 0; p < planes; p++)
                    {
                        for (var i = 0; i < rows; i++)
                        {
                            for (var j = 0; j < cols; j++)
                                values[j] = data[p, i, j];
                            medianCols[i] = MathUtils.Median(ref values);
                        }
                        medianValues[p] = MathUtils.Median(ref medianCols);
                    }
                    break;
                }
                default:
                    throw new ApplicationException(string.Format(Strings.Exception_PictureDataNotYetSupported, BitDepth));
            }

            return medianValues;
        }

        /// <summary>
        /// Obtém a transformação normalizada para escala de intensidade.
        /// </summary>
        public LinearTransform GetNormalizingTransform(ProcessingOptions processingOptions = null)
        {
            // The minimum and maximum come from the picture data, so it must not be in the cached
            // state.
            Checks.CheckFalse(IsCached);
            double x1;
            double x2;
            double y1;
            double y2;
            
            switch (BitDepth)
            {
                // The default case comes first, but C# switch order has no effect; any bit depth
                // not listed throws.
                default:
                    throw new ApplicationException(string.Format(Strings.Exception_PictureDataNotYetSupported, BitDepth));
                case BitDepth.Bpp8:
                    if (IsSigned)
                    {
                        short min;
                        short max;
                        // The GetMinMaxValues overload is picked by the out parameter types, which
                        // match the element type of Data; processingOptions is passed through
                        // unchanged.
                        GetMinMaxValues(out min, out max, processingOptions);
                        x1 = min;
                        x2 = max;
                    }
                    else
                    {
                        byte min;
                        byte max;
                        GetMinMaxValues(out min, out max, processingOptions);
                        x1 = min;
                        x2 = max;
                    }
                    // Both signed and unsigned 8-bit pictures map to the output range 0 to 255.
                    y1 = 0;
                    y2 = 255;
                    break;
                case BitDepth.Bpp16:
                    if (IsSigned)
                    {
                        int min;
                        int max;
                        GetMinMaxValues(out min, out max, processingOptions);
                        x1 = min;
                        x2 = max;
                    }
                    else
                    {
                        ushort min;
                        ushort max;
                        GetMinMaxValues(out min, out max, processingOptions);
                        x1 = min;
                        x2 = max;
                    }
                    // Both 16-bit variants map to the output range 0 to 65535.
                    y1 = 0;
                    y2 = 65535;
                    break;
                case BitDepth.Bpp32:
                {
                    float min;
                    float max;
                    GetMinMaxValues(out min, out max, processingOptions);
                    x1 = min;
                    x2 = max;
                    // Floating-point pictures map to the unit range 0 to 1.
                    y1 = 0;
                    y2 = 1;
                    break;
                }
                case BitDepth.Bpp64:
                {
                    double min;
                    double max;
                    GetMinMaxValues(out min, out max, processingOptions);
                    x1 = min;
                    x2 = max;
                    y1 = 0;
                    y2 = 1;
                    break;
                }
            }

            // The measured minimum and maximum are passed as x1 and x2, and the output range as y1
            // and y2; for unsigned 8-bit data with minimum 10 and maximum 200, the arguments are
            // (10, 200, 0, 255).
            return new LinearTransform(x1, x2, y1, y2);
        }

        /// <summary>
        /// Realoca os dados aos dispositivos informados.
        /// </summary>
        public void Relocate([NotNull] int deviceIdTarget, ProcessingOptions processingOptions = null)
        {
            // Contexto da migração entre dispositivos.
            var migrator = new DeviceMigrator();
            // The migrator carries the target id and this picture into MigrateToDevice, which is
            // launched only on the GPU-to-GPU path at the end.
            migrator.TargetDeviceId = deviceIdTarget;
            migrator.Picture = this;

            // Se não há diferença, sai.
            if (migrator.TargetDeviceId == DeviceId)
                return;

            // The current Location decides the path; any location not listed returns without
            // changing anything.
            switch (Location)
            {
                default:
                    return;

                // A cached picture has no device buffer, so only DeviceId is updated and the file
                // on disk is left as it is.
                case PictureLocation.Cache:
                    // Em cache, apenas registra o dispositivo.
                    DeviceId = migrator.TargetDeviceId;
                    return;

                // A target id of -1 stands for host memory here, so a GPU picture with that target
                // is downloaded through the property-based Relocate.
                case PictureLocation.Gpu:
                    // Caso a origem é Gpu e o destino é memória, descarrega.
                    if (migrator.TargetDeviceId == -1)
                    {
                        // flush is passed explicitly; processingOptions goes to the download step.
                        Relocate(PictureLocation.Memory, flush: true, processingOptions: processingOptions);
                        return;
                    }
                    break;

                // A memory picture is first uploaded to whatever device the processing info
                // selects. The property-based Relocate then sets DeviceId from that device. If
                // this differs from the target, the recursive call enters the Gpu case and
                // migrates between devices.
                case PictureLocation.Memory:
                    // Caso a origem é Memória e o destino é Gpu, carrega.
                    Relocate(PictureLocation.Gpu, flush: true, processingOptions: processingOptions);
                    // Se o dispositivo escolhido difere do destino, migra para o destino.
                    if (DeviceId != migrator.TargetDeviceId)
                        Relocate(migrator.TargetDeviceId, processingOptions);
                    // The Memory path finishes here and never reaches the device-to-device launch
                    // below.
                    return;
            }

            // Se a origem e o destino são Gpu, migra entre dispositivos.
            GpuProcessingInfo procInfo;
            // processingOptions is passed by ref, so GetGpuProcessingInfo can fill it before it is
            // handed to GpuProvider.Launch.
            GetGpuProcessingInfo(ref processingOptions, out procInfo);
            GpuProvider.Launch(processingOptions, procInfo, new Action(migrator.MigrateToDevice));
            // DeviceId changes only after Launch returns; if the launch throws, the old id is
            // kept.
            DeviceId = migrator.TargetDeviceId;
        }

        /// <summary>
        /// Realoca os dados imagem.
        /// </summary>
        public PictureData Relocate(PictureLocation locationTarget, bool createNew = false, bool flush = true, ProcessingOptions processingOptions = null)
        {
            // A clone of Properties is used with only Location replaced, so the target keeps this
            // picture's other properties.
            PictureProperties propertiesTo = (PictureProperties) Properties.Clone();
            propertiesTo.Location = locationTarget;
            return Relocate(propertiesTo, createNew, flush, processingOptions);
        }

        /// <summary>
        /// Realoca os dados imagem.
        /// </summary>
        public PictureData Relocate([NotNull]PictureProperties propertiesTarget, bool createNew = false, bool flush = true, ProcessingOptions processingOptions = null)
        {
            // The same context object is handed to the downloader and the uploader. The source
            // stage leaves the host array in context.Result, and the target stage reads it from
            // there.
            var context = new DownloadContext();
            context.KeepSource = createNew;
            context.Source = this;

            // This check runs before propertiesTarget is first used.
            Checks.CheckNotNull(propertiesTarget);
            PictureLocation propertiesSource = Location;
            PictureLocation locationTarget = propertiesTarget.Location;

            // Se nada muda, retorna o própio objeto ou uma cópia.
            if (propertiesSource == locationTarget)
            {
                // Only Location is compared, so other differences in propertiesTarget are ignored
                // when the location matches: the call returns either a clone or this same object.
                if (context.KeepSource)
                    return (PictureData) Clone(processingOptions);
                return this;
            }

            // Recupera os dados de memória.
            context.Result = null;

            // Informações de origem e destino.
            context.Depth = BitDepth;
            // Array sizes use ActualPlanes rather than Planes, and they also size the zero-filled
            // fallback arrays below.
            context.Planes = ActualPlanes;
            context.Width = Width;
            context.Height = Height;

            var downloader = new DeviceDownloader();
            downloader.Context = context;

            // Recupera o array a partir da origem.
            switch (propertiesSource)
            {
                case PictureLocation.Cache:
                    // When the cache file is missing, an array of the matching type and shape is
                    // allocated instead, so the result is all zeros.
                    if (System.IO.File.Exists(CachePath))
                    {
                        // IO, security, access and not-supported errors are rethrown as
                        // PictureException with the same message. EndOfStreamException from
                        // ReadCacheArray derives from IOException and is wrapped too, while
                        // InvalidDataException is not caught here.
                        try
                        {
                            // Lê as informações da cache binária.
                            using (var targetCacheReader = new System.IO.FileStream(CachePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                            {
                                context.Result = ReadCacheArray(targetCacheReader);
                                targetCacheReader.Close();
                                targetCacheReader.Dispose();
                            }
                        }
                        catch (NotSupportedException e)
                        {
                            throw new PictureException(e.Message, e);
                        }
                        catch (System.IO.IOException e)
                        {
                            throw new PictureException(e.Message, e);
                        }
                        catch (System.Security.SecurityException e)
                        {
                            throw new PictureException(e.Message, e);
                        }
                        catch (UnauthorizedAccessException e)
                        {
                            throw new PictureException(e.Message, e);
                        }
                    }
                    else
                    {
                        // A bit depth not listed here leaves context.Result null.
                        switch (BitDepth)
                        {
                            case BitDepth.Bpp8:
                                context.Result = IsSigned
                                    ? (System.Array) new short[context.Planes, context.Height, context.Width]
                                    : new byte[context.Planes, context.Height, context.Width];
                                break;

                            case BitDepth.Bpp16:
                                context.Result = IsSigned
                                    ? (System.Array) new int[context.Planes, context.Height, context.Width]
                                    : new ushort[context.Planes, context.Height, context.Width];
                                break;

                            case BitDepth.Bpp32:
                                context.Result = new float[context.Planes, context.Height, context.Width];
                                break;

                            case BitDepth.Bpp64:
                                context.Result = new double[context.Planes, context.Height, context.Width];
                                break;
                        }
                    }
                    break;

                case PictureLocation.Gpu:
                    // Define as configurações de processamento.
                    GetGpuProcessingInfo(ref processingOptions, out downloader.GpuInfo);

                    // Executa o processamento na GPU
                    GpuProvider.Launch(processingOptions, downloader.GpuInfo, new Action(downloader.DownloadToHost));
                    // The downloader shares this context, and the target stage below reads
                    // context.Result after the launch returns.
                    break;

                case PictureLocation.Memory:
                    // The existing array itself is referenced, not copied, so a Memory target
                    // would receive the same array instance.
                    context.Result = (System.Array) Data;
                    break;

                default:
                    // The message reports the current Location, which was not one of the three
                    // handled sources.
                    throw new ApplicationException(string.Format(Strings.Exception_InvalidSource, Location));
            }

            PictureData dataTarget;
            // With createNew, a new picture is built from propertiesTarget and this one is left
            // intact. Otherwise this picture is retargeted, and its Location changes before the
            // target write, so it already reports the new location if that write throws.
            if (context.KeepSource)
            {
                dataTarget = new PictureData(propertiesTarget, IsSigned, false, false, processingOptions);
            }
            else
            {
                dataTarget = this;
                dataTarget.Location = locationTarget;
            }

            var uploader = new DeviceUploader();
            uploader.Context = context;

            switch (locationTarget)
            {
                case PictureLocation.Cache:
                    // When flush is false no file is written, but the location still changes to
                    // Cache.
                    if (flush)
                    {
                        try
                        {
                            // Writing requires a non-empty cache path on the target picture.
                            Checks.CheckFalse(string.IsNullOrEmpty(dataTarget.CachePath));
                            System.IO.FileStream targetCacheWriter;
                            // OpenOrCreate does not truncate an existing file, so leftover bytes
                            // may follow a shorter new record; ReadCacheArray reads only the
                            // length recorded in the header.
                            targetCacheWriter = new System.IO.FileStream(dataTarget.CachePath, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
                            WriteCacheArray(targetCacheWriter, context.Result);
                            // The written flag is set as soon as WriteCacheArray returns, before
                            // the stream is flushed and closed.
                            dataTarget.cacheWritten = true;
                            targetCacheWriter.Flush();
                            targetCacheWriter.Close();
                            targetCacheWriter.Dispose();
                        }
                        catch (NotSupportedException e)
                        {
                            throw new PictureException(e.Message, e);
                        }
                        catch (System.IO.IOException e)
                        {
                            throw new PictureException(e.Message, e);
                        }
                        catch (System.Security.SecurityException e)
                        {
                            throw new PictureException(e.Message, e);
                        }
                        catch (UnauthorizedAccessException e)
                        {
                            throw new PictureException(e.Message, e);
                        }
                    }
                    break;

                case PictureLocation.Gpu:
                    // Define as configurações de processamento.
                    propertiesTarget.GetProcessingInfo(ref processingOptions, out uploader.GpuInfo);

                    // DeviceId comes from the device chosen by GetProcessingInfo; the device-id
                    // overload of Relocate compares this value with its requested target.
                    dataTarget.DeviceId = uploader.GpuInfo.Device.Id;

                    // Limpa o buffer.
                    uploader.Result = null;

                    // Executa o processamento na GPU
                    GpuProvider.Launch(processingOptions, uploader.GpuInfo, new Action(uploader.UploadToDevice));
                    // Data is replaced with whatever the uploader left in its Result after the
                    // launch.
                    dataTarget.Data = uploader.Result;
                    break;

                case PictureLocation.Memory:
                    // For a Memory target, Data becomes the host array from the source stage: the
                    // array read from the cache file, the zero-filled array, or the downloaded
                    // one.
                    dataTarget.Data = context.Result;
                    break;

                default:
                    throw new ApplicationException(string.Format(Strings.Exception_InvalidSource, Location));
            }

            // Dispõem os objetos alocados se o destino não é memória.
            if (locationTarget != PictureLocation.Memory)
            {
                // For non-memory targets the context's reference to the host array is dropped and
                // a full collection is forced, so the host copy can be reclaimed once nothing else
                // refers to it; a Memory target keeps that array as Data.
                context.Result = null;
                GC.Collect();
            }

            return dataTarget;
        }

        #endregion

        #region Cache

        /// <summary>
        /// Written as the first four bytes of every cache record; ReadCacheArray rejects any stream
        /// that does not start with it.
        /// </summary>
        private const int CacheFormatMarker = 0x31504943;

        /// <summary>
        /// Cache data is copied in chunks of 1 &lt;&lt; 20 = 1,048,576 bytes, in both directions.
        /// </summary>
        private const int CacheBufferSize = 1 << 20;

        /// <summary>
        /// The position in this table defines the type code on disk: code = index + 1 and 0 means a
        /// null array, so byte is 1 and double is 6. Reordering the table changes the meaning of
        /// existing files.
        /// </summary>
        private static readonly Type[] CacheElementTypes =
        {
            typeof(byte), typeof(short), typeof(ushort), typeof(int), typeof(float), typeof(double)
        };

        /// <summary>
        /// Grava um array de dados na cache binária.
        /// </summary>
        private static void WriteCacheArray(System.IO.Stream stream, System.Array data)
        {
            // The writer is not disposed, so the caller's stream stays open; BinaryWriter stores
            // the integers in little-endian order.
            var writer = new System.IO.BinaryWriter(stream);
            writer.Write(CacheFormatMarker);

            // A null array is stored as the marker followed by type code 0, and it reads back as
            // null.
            if (data == null)
            {
                writer.Write((byte) 0);
                writer.Flush();
                return;
            }

            // Element types not in the table throw NotSupportedException, which Relocate wraps in
            // a PictureException.
            var typeIndex = System.Array.IndexOf(CacheElementTypes, data.GetType().GetElementType());
            if (typeIndex < 0)
                throw new NotSupportedException();

            writer.Write((byte) (typeIndex + 1));
            // The header is the type code byte, then the rank, then one int length per dimension.
            // A ushort [3, 480, 640] array is written as code 3, rank 3 and lengths 3, 480 and
            // 640.
            writer.Write(data.Rank);
            for (var d = 0; d < data.Rank; d++)
                writer.Write(data.GetLength(d));

            // Buffer.ByteLength gives the raw size, which is 3 × 480 × 640 × 2 = 1,843,200 bytes
            // for that array. For an empty array the buffer length is 0 and the loop below does
            // not run.
            var length = System.Buffer.ByteLength(data);
            var buffer = new byte[System.Math.Min(length, CacheBufferSize)];
            // That array is written in two chunks, of 1,048,576 and 794,624 bytes.
            for (var offset = 0; offset < length; offset += buffer.Length)
            {
                var count = System.Math.Min(buffer.Length, length - offset);
                // BlockCopy copies the array's bytes in memory order, so a multidimensional array
                // is stored with its last index varying fastest.
                System.Buffer.BlockCopy(data, offset, buffer, 0, count);
                writer.Write(buffer, 0, count);
            }

            writer.Flush();
        }

        /// <summary>
        /// Lê um array de dados da cache binária.
        /// </summary>
        private static System.Array ReadCacheArray(System.IO.Stream stream)
        {
            // The reader is not disposed, so the stream stays with the caller; a missing marker
            // throws InvalidDataException.
            var reader = new System.IO.BinaryReader(stream);
            if (reader.ReadInt32() != CacheFormatMarker)
                throw new System.IO.InvalidDataException();

            // Type code 0 returns null, and Relocate then carries a null Result to the target.
            int typeCode = reader.ReadByte();
            if (typeCode == 0)
                return null;
            // Only codes 1 through the table length, currently 1 to 6, are accepted.
            if (typeCode > CacheElementTypes.Length)
                throw new System.IO.InvalidDataException();

            var rank = reader.ReadInt32();
            // A rank outside 1 to 32, the range the runtime allows for arrays, is rejected before
            // any allocation.
            if (rank < 1 || rank > 32)
                throw new System.IO.InvalidDataException();

            var lengths = new int[rank];
            for (var d = 0; d < rank; d++)
            {
                // Negative dimension lengths are rejected; zero is allowed and gives an empty
                // array.
                lengths[d] = reader.ReadInt32();
                if (lengths[d] < 0)
                    throw new System.IO.InvalidDataException();
            }

            // The element type and shape come entirely from the header, so the returned array
            // matches what WriteCacheArray was given.
            var data = System.Array.CreateInstance(CacheElementTypes[typeCode - 1], lengths);
            var length = System.Buffer.ByteLength(data);
            // Reading uses the same chunk size as writing, and any bytes after the declared length
            // are left unread.
            for (var offset = 0; offset < length; offset += CacheBufferSize)
            {
                var count = System.Math.Min(CacheBufferSize, length - offset);
                var chunk = reader.ReadBytes(count);
                // A short read means the file ended early, and the resulting EndOfStreamException
                // is wrapped by Relocate's IOException handler.
                if (chunk.Length != count)
                    throw new System.IO.EndOfStreamException();
                System.Buffer.BlockCopy(chunk, 0, data, offset, count);
            }

            return data;
        }

        #endregion

        #region GPU

        #region Clear

        #region byte

        /// <summary>
        /// Fills a byte picture under a byte mask. Each thread takes one pixel, with x as the
        /// column and y as the row of a 2-D grid. Where plane 0 of the mask equals maskValue[0],
        /// every plane of that pixel is set to the matching entry of values, so values needs at
        /// least as many entries as dataInput has planes.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataClearMask8_8([NotNull] GThread thread, [NotNull] byte[ , , ] dataInput, [NotNull] byte[] values, [NotNull] byte[ , , ] dataMask, [NotNull] byte[] maskValue)
        {
            // The global column and row come from the thread index within its block plus the block
            // offset.
            var x = thread.threadIdx.x + thread.blockDim.x*thread.blockIdx.x;
            var y = thread.threadIdx.y + thread.blockDim.y*thread.blockIdx.y;
            var nLevels = dataInput.GetLength(0);
            // Dimension 2 is the column count and dimension 1 the row count, matching the [plane,
            // row, column] layout.
            var cols = dataInput.GetLength(2);
            var rows = dataInput.GetLength(1);

            // The grid may be larger than the picture, so threads outside it do nothing.
            if (x >= cols || y >= rows)
                return;

            // Only mask plane 0 is tested, and the mask must cover at least the picture's rows and
            // columns.
            if (dataMask[0, y, x] != maskValue[0])
                return;

            int p;
            // Pixels that pass the test get all planes written, and the others keep their values.
            for (p = 0; p < nLevels; p++)
                dataInput[p, y, x] = values[p];
        }

        /// <summary>
        /// Applies the same fill to a byte picture, testing a ushort mask against a ushort key.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataClearMask8_16([NotNull] GThread thread, [NotNull] byte[ , , ] dataInput, [NotNull] byte[] values, [NotNull] ushort[ , , ] dataMask, [NotNull] ushort[] maskValue)
        {
            var x = thread.threadIdx.x + thread.blockDim.x*thread.blockIdx.x;
            var y = thread.threadIdx.y + thread.blockDim.y*thread.blockIdx.y;
            var nLevels = dataInput.GetLength(0);
            var cols = dataInput.GetLength(2);
            var rows = dataInput.GetLength(1);

            if (x >= cols || y >= rows)
                return;

            if (dataMask[0, y, x] != maskValue[0])
                return;

            int p;
            for (p = 0; p < nLevels; p++)
                dataInput[p, y, x] = values[p];
        }

        /// <summary>
        /// Byte picture with a float mask; the test is exact floating-point equality, so a key that
        /// differs only by rounding never matches.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataClearMask8_32([NotNull] GThread thread, [NotNull] byte[ , , ] dataInput, [NotNull] byte[] values, [NotNull] float[ , , ] dataMask, [NotNull] float[] maskValue)
        {
            var x = thread.threadIdx.x + thread.blockDim.x*thread.blockIdx.x;
            var y = thread.threadIdx.y + thread.blockDim.y*thread.blockIdx.y;
            var nLevels = dataInput.GetLength(0);
            var cols = dataInput.GetLength(2);
            var rows = dataInput.GetLength(1);

            if (x >= cols || y >= rows)
                return;

            if (dataMask[0, y, x] != maskValue[0])
                return;

            int p;
            for (p = 0; p < nLevels; p++)
                dataInput[p, y, x] = values[p];
        }

        #endregion

        #region sbyte

        /// <summary>
        /// Signed 8-bit picture stored as short, with a byte mask; values must be a short array
        /// with one entry per plane.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataClearMask8S_8([NotNull] GThread thread, [NotNull] short[ , , ] dataInput, [NotNull] short[] values, [NotNull] byte[ , , ] dataMask, [NotNull] byte[] maskValue)
        {
            var x = thread.threadIdx.x + thread.blockDim.x*thread.blockIdx.x;
            var y = thread.threadIdx.y + thread.blockDim.y*thread.blockIdx.y;
            var nLevels = dataInput.GetLength(0);
            var cols = dataInput.GetLength(2);
            var rows = dataInput.GetLength(1);

            if (x >= cols || y >= rows)
                return;

            if (dataMask[0, y, x] != maskValue[0])
                return;

            int p;
            for (p = 0; p < nLevels; p++)
                dataInput[p, y, x] = values[p];
        }

        /// <summary>
        /// Short-stored signed 8-bit picture under a ushort mask, using the same bounds test, mask
        /// test and fill as the byte version.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataClearMask8S_16([NotNull] GThread thread, [NotNull] short[ , , ] dataInput, [NotNull] short[] values, [NotNull] ushort[ , , ] dataMask, [NotNull] ushort[] maskValue)
        {
            var x = thread.threadIdx.x + thread.blockDim.x*thread.blockIdx.x;
            var y = thread.threadIdx.y + thread.blockDim.y*thread.blockIdx.y;
            var nLevels = dataInput.GetLength(0);
            var cols = dataInput.GetLength(2);
            var rows = dataInput.GetLength(1);

            if (x >= cols || y >= rows)
                return;

            if (dataMask[0, y, x] != maskValue[0])
                return;

            int p;
            for (p = 0; p < nLevels; p++)
                dataInput[p, y, x] = values[p];
        }

        /// <summary>
        /// Short-stored picture with a float mask, where matching again depends on exact float
        /// equality with maskValue[0].
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataClearMask8S_32([NotNull] GThread thread, [NotNull] short[ , , ] dataInput, [NotNull] short[] values, [NotNull] float[ , , ] dataMask, [NotNull] float[] maskValue)
        {
            var x = thread.threadIdx.x + thread.blockDim.x*thread.blockIdx.x;
            var y = thread.threadIdx.y + thread.blockDim.y*thread.blockIdx.y;
            var nLevels = dataInput.GetLength(0);
            var cols = dataInput.GetLength(2);
            var rows = dataInput.GetLength(1);

            if (x >= cols || y >= rows)
                return;

            if (dataMask[0, y, x] != maskValue[0])
                return;

            int p;
            for (p = 0; p < nLevels; p++)
                dataInput[p, y, x] = values[p];
        }

        #endregion

        #region ushort

        /// <summary>
        /// Unsigned 16-bit picture under a byte mask; only the element types of the picture and the
        /// fill values change.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataClearMask16_8([NotNull] GThread thread, [NotNull] ushort[ , , ] dataInput, [NotNull] ushort[] values, [NotNull] byte[ , , ] dataMask, [NotNull] byte[] maskValue)
        {
            var x = thread.threadIdx.x + thread.blockDim.x*thread.blockIdx.x;
            var y = thread.threadIdx.y + thread.blockDim.y*thread.blockIdx.y;
            var nLevels = dataInput.GetLength(0);
            var cols = dataInput.GetLength(2);
            var rows = dataInput.GetLength(1);

            if (x >= cols || y >= rows)
                return;

            if (dataMask[0, y, x] != maskValue[0])
                return;

            int p;
            for (p = 0; p < nLevels; p++)
                dataInput[p, y, x] = values[p];
        }

        /// <summary>
        /// Applies the fill where the picture, the fill values and the mask all use ushort.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataClearMask16_16([NotNull] GThread thread, [NotNull] ushort[ , , ] dataInput, [NotNull] ushort[] values, [NotNull] ushort[ , , ] dataMask, [NotNull] ushort[] maskValue)
        {
            var x = thread.threadIdx.x + thread.blockDim.x*thread.blockIdx.x;
            var y = thread.threadIdx.y + thread.blockDim.y*thread.blockIdx.y;
            var nLevels = dataInput.GetLength(0);
            var cols = dataInput.GetLength(2);
            var rows = dataInput.GetLength(1);

            if (x >= cols || y >= rows)
                return;

            if (dataMask[0, y, x] != maskValue[0])
                return;

            int p;
            for (p = 0; p < nLevels; p++)
                dataInput[p, y, x] = values[p];
        }

        /// <summary>
        /// Ushort picture with a float mask; pixels outside the grid's picture area are skipped
        /// before the mask is read.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataClearMask16_32([NotNull] GThread thread, [NotNull] ushort[ , , ] dataInput, [NotNull] ushort[] values, [NotNull] float[ , , ] dataMask, [NotNull] float[] maskValue)
        {
            var x = thread.threadIdx.x + thread.blockDim.x*thread.blockIdx.x;
            var y = thread.threadIdx.y + thread.blockDim.y*thread.blockIdx.y;
            var nLevels = dataInput.GetLength(0);
            var cols = dataInput.GetLength(2);
            var rows = dataInput.GetLength(1);

            if (x >= cols || y >= rows)
                return;

            if (dataMask[0, y, x] != maskValue[0])
                return;

            int p;
            for (p = 0; p < nLevels; p++)
                dataInput[p, y, x] = values[p];
        }

        #endregion

        #region short

        /// <summary>
        /// Signed 16-bit picture stored as int, with a byte mask; values holds one int per plane.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataClearMask16S_8([NotNull] GThread thread, [NotNull] int[ , , ] dataInput, [NotNull] int[] values, [NotNull] byte[ , , ] dataMask, [NotNull] byte[] maskValue)
        {
            var x = thread.threadIdx.x + thread.blockDim.x*thread.blockIdx.x;
            var y = thread.threadIdx.y + thread.blockDim.y*thread.blockIdx.y;
            var nLevels = dataInput.GetLength(0);
            var cols = dataInput.GetLength(2);
            var rows = dataInput.GetLength(1);

            if (x >= cols || y >= rows)
                return;

            if (dataMask[0, y, x] != maskValue[0])
                return;

            int p;
            for (p = 0; p < nLevels; p++)
                dataInput[p, y, x] = values[p];
        }

        #endregion

        #endregion

        #endregion
    }
}
