using System;
using System.IO;
using CalneDor.Base.ColorManagement;
using CalneDor.Core;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;
using Cudafy;
using Cudafy.Host;

namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Represents picture in spatial domain.
    /// </summary>
    public partial class SpatialPicture : Picture, ICacheablePicture
    {
#if SPATIALPICTURE_OLDER_PROPERTIES // an older version of IsCached/Properties/Data/PictureData; the fuller one is built from SpatialPicture.Core.cs
        /// <summary>
        /// Gets a flag determining whether the picture is cached or not.
        /// </summary>
        /// <remarks>Only cached pictures can be processed by GPU.</remarks>
        public override bool IsCached
        {
            get { return PictureData.IsCached; }
        }

        /// <summary>
        /// Gets the picture properties.
        /// </summary>
        protected override PictureProperties Properties
        {
            get { return properties; }
        }

        /// <summary>
        /// For internal use.
        /// </summary>
        public object Data
        {
            get { return pictureData.Data; }
        }

        /// <summary>
        /// For internal use.
        /// </summary>
        /// <remarks>Not for external use.</remarks>
        public PictureData PictureData
        {
            get { return pictureData; }
        }
#endif

        /// <summary>
        /// Transpose the data in thread block.
        /// </summary>
        /// <param name="thread">Gets the GPU thread object.</param>
        /// <param name="dataInput">Source data.</param>
        /// <param name="dataOutput">Target data.</param>
        [Cudafy]
        public static void KernelSpatialPictureTranspose32(GThread thread, float[, ,] dataInput, float[, ,] dataOutput)
        {
            // The 16x17 tile adds one padding column so that reading the tile column-wise does not
            // hit the same shared-memory bank for every thread in a warp. The tile size assumes
            // blocks of at most 16 by 16 threads; larger blocks would index past the tile.
            float[,] blockData = thread.AllocateShared<float>(TransposeMemberName, 16, 17);
            int planes = dataInput.GetLength(0);
            int height = dataInput.GetLength(1);
            int width = dataInput.GetLength(2);
            int column = thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x;
            int row = thread.threadIdx.y + thread.blockIdx.y * thread.blockDim.y;

            // Every thread runs every plane iteration, even threads outside the picture, because
            // the SyncThreads calls inside the loop must be reached by all threads of the block.
            for (int p = 0; p < planes; ++p)
            {
                // Out-of-range threads skip the load, so their tile cells keep whatever the
                // previous plane left. Those cells only map to positions that the write guard
                // below filters out.
                if (column < width && row < height)
                    blockData[thread.threadIdx.y, thread.threadIdx.x] = dataInput[p, row, column];
                // The barrier ensures the whole tile is loaded before any thread reads a cell
                // written by another thread.
                thread.SyncThreads();

                // Block coordinates are swapped, so the block at (bx, by) writes the transposed
                // tile at (by, bx). Each thread then writes along a row of the output, which keeps
                // the global writes contiguous.
                int targetColumn = thread.threadIdx.x + thread.blockIdx.y * thread.blockDim.x;
                int targetRow = thread.threadIdx.y + thread.blockIdx.x * thread.blockDim.y;

                // The output is height wide and width tall, so the bounds are swapped relative to
                // the load guard.
                if (targetColumn < height && targetRow < width)
                    dataOutput[p, targetRow, targetColumn] = blockData[thread.threadIdx.x, thread.threadIdx.y];
                // The second barrier keeps the next plane from overwriting the tile while slower
                // threads are still reading it.
                thread.SyncThreads();
            }
        }

        /// <summary>
        /// Convert the data bit depth from 16 bpp to 8 bpp.
        /// </summary>
        /// <param name="thread">Gets the GPU thread object.</param>
        /// <param name="dataSource">Source data.</param>
        /// <param name="dataTarget">Target data.</param>
        [Cudafy]
        public static void KernelSpatialPictureToBitDepth8_16(GThread thread, ushort[,,] dataSource, byte[,,] dataTarget)
        {
            int column = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int row = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

            int planes = dataSource.GetLength(0);
            int width = dataSource.GetLength(2);
            int height = dataSource.GetLength(1);
            // There is one thread per pixel, and each thread loops over all planes. Threads
            // outside the picture return early, which is allowed here because this kernel has no
            // barrier.
            if (column >= width || row >= height)
                return;

            for (int p = 0; p < planes; ++p)
                dataTarget[p, row, column] = (byte)(dataSource[p, row, column] / 257);
        }

        /// <summary>
        /// Convert the data bit depth from 32 bpp to 8 bpp.
        /// </summary>
        /// <param name="thread">Gets the GPU thread object.</param>
        /// <param name="dataSource">Source data.</param>
        /// <param name="dataTarget">Target data.</param>
        [Cudafy]
        public static void KernelSpatialPictureToBitDepth8_32(GThread thread, float[, ,] dataSource, byte[, ,] dataTarget)
        {
            int column = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int row = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

            int planes = dataSource.GetLength(0);
            int width = dataSource.GetLength(2);
            int height = dataSource.GetLength(1);
            if (column >= width || row >= height)
                return;

            for (int p = 0; p < planes; ++p)
                dataTarget[p, row, column] = (byte)GMath.Round(dataSource[p, row, column] * 255f);
        }

        /// <summary>
        /// Convert the data bit depth from 8 bpp to 16 bpp.
        /// </summary>
        /// <param name="thread">Gets the GPU thread object.</param>
        /// <param name="dataSource">Source data.</param>
        /// <param name="dataTarget">Target data.</param>
        [Cudafy]
        public static void KernelSpatialPictureToBitDepth16_8(GThread thread, byte[,,] dataSource, ushort[,,] dataTarget)
        {
            int column = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int row = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

            int planes = dataSource.GetLength(0);
            int width = dataSource.GetLength(2);
            int height = dataSource.GetLength(1);
            if (column >= width || row >= height)
                return; 

            for (int p = 0; p < planes; ++p)
                dataTarget[p, row, column] = (ushort)(dataSource[p, row, column] * 257);
        }

        /// <summary>
        /// Convert the data bit depth from 32 bpp to 16 bpp.
        /// </summary>
        /// <param name="thread">Gets the GPU thread object.</param>
        /// <param name="dataSource">Source data.</param>
        /// <param name="dataTarget">Target data.</param>
        [Cudafy]
        public static void KernelSpatialPictureToBitDepth16_32(GThread thread, float[, ,] dataSource, ushort[, ,] dataTarget)
        {
            int column = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int row = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

            int planes = dataSource.GetLength(0);
            int width = dataSource.GetLength(2);
            int height = dataSource.GetLength(1);
            if (column >= width || row >= height)
                return;

            for (int p = 0; p < planes; ++p)
                dataTarget[p, row, column] = (ushort)GMath.Round(dataSource[p, row, column] * 65535f);
        }

        /// <summary>
        /// Convert the data bit depth from 8 bpp to 32 bpp.
        /// </summary>
        /// <param name="thread">Gets the GPU thread object.</param>
        /// <param name="dataSource">Source data.</param>
        /// <param name="dataTarget">Target data.</param>
        [Cudafy]
        public static void KernelSpatialPictureToBitDepth32_8(GThread thread, byte[, ,] dataSource, float[, ,] dataTarget)
        {
            int column = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int row = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
		
            int planes = dataSource.GetLength(0);
            int width = dataSource.GetLength(2);
            int height = dataSource.GetLength(1);
            if (column >= width || row >= height)
                return;

            for (int p = 0; p < planes; ++p)
                dataTarget[p, row, column] = dataSource[p, row, column] / 255f;
        }

        /// <summary>
        /// Convert the data bit depth from 16 bpp to 32 bpp.
        /// </summary>
        /// <param name="thread">Gets the GPU thread object.</param>
        /// <param name="dataSource">Source data.</param>
        /// <param name="dataTarget">Target data.</param>
        [Cudafy]
        public static void KernelSpatialPictureToBitDepth32_16(GThread thread, ushort[, ,] dataSource, float[, ,] dataTarget)
        {
            int column = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int row = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
		
            int planes = dataSource.GetLength(0);
            int width = dataSource.GetLength(2);
            int height = dataSource.GetLength(1);
            if (column >= width || row >= height)
                return;

            for (int p = 0; p < planes; ++p)
                dataTarget[p, row, column] = dataSource[p, row, column] / 65535f;
        }

        /////////////////////////////////////////////////////////////////////////////////////
        
        /// <summary>
        /// Creates a picture from the specific directory.
        /// </summary>
        /// <param name="path">Directory from which the picture will be readed.</param>
        /// <param name="options">Decoding options.</param>
        /// <param name="updateStatus">Function to report the processing status.</param>
        /// <param name="checkStop">Function to determine whether processing should be stopped.</param>
        public static SpatialPicture FromDirectory(string path, DecodingOptions options = null, SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler checkStop = null)
        {
            // The cast assumes the base loader returns a SpatialPicture when asked for
            // PictureDomain.Spatial. Any other result makes the cast throw InvalidCastException.
            return (SpatialPicture)Picture.FromDirectory(path, PictureDomain.Spatial, options, updateStatus, checkStop);
        }

        /// <summary>
        /// Creates a picture from the specific file.
        /// </summary>
        /// <param name="path">File from which the picture will be readed.</param>
        /// <param name="options">Decoding options.</param>
        /// <param name="updateStatus">Function to report the processing status.</param>
        /// <param name="checkStop">Function to determine whether processing should be stopped.</param>
        public static SpatialPicture FromFile(string path, DecodingOptions options = null, SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler checkStop = null)
        {
            return (SpatialPicture)Picture.FromFile(path, PictureDomain.Spatial, options, updateStatus, checkStop);
        }

        /// <summary>
        /// Creates a picture from the given stream.
        /// </summary>
        /// <param name="stream">The input stream containing the picture.</param>
        /// <param name="formatId">Picture format identifier.</param>
        /// <param name="options">Decoding options.</param>
        /// <param name="updateStatus">Function to report the processing status.</param>
        /// <param name="checkStop">Function to determine whether processing should be stopped.</param>
        public static SpatialPicture FromStream(Stream stream, string formatId, DecodingOptions options = null, SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler checkStop = null)
        {
            return (SpatialPicture)Picture.FromStream(stream, PictureDomain.Spatial, formatId, options, updateStatus, checkStop);
        }

        /// <summary>
        /// Clamps by all limits the picture of the given picture.
        /// </summary>
        /// <param name="processingOptions">Processing options.</param>
        public SpatialPicture Clamp(ProcessingOptions processingOptions = null)
        {
            return Clamp(false, processingOptions);
        }

        /// <summary>
        /// Clamps by all limits the picture of the given picture.
        /// </summary>
        /// <param name="inPlace">If <c>true</c> the result will be placed in the current picture, else in a new one.</param>
        /// <param name="processingOptions">Processing options.</param>
        public SpatialPicture Clamp(bool inPlace, ProcessingOptions processingOptions = null)
        {
            // When inPlace is false, the clamp writes into a new picture built from a copy of the
            // current properties, and this picture is left unchanged.
            SpatialPicture tempPicture = inPlace ? this : new SpatialPicture(GetProperties() as SpatialPictureProperties, processingOptions);
            PictureData.Clamp(tempPicture.PictureData, processingOptions);
            return tempPicture;
        }

        /// <summary>
        /// Crops the picture by the given boundaries.
        /// </summary>
        /// <param name="cropBounds">Crop boundaries.</param>
        /// <param name="processingOptions">Processing options.</param>
        public SpatialPicture Crop(IntegerBounds cropBounds, ProcessingOptions processingOptions = null)
        {
            return Crop(cropBounds.Left, cropBounds.Top, cropBounds.Width, cropBounds.Height, processingOptions);
        }

        /// <summary>
        /// Crops the picture from left-top to right-bottom.
        /// </summary>
        /// <param name="cropWidth">Horizontal crop size.</param>
        /// <param name="cropHeight">Vertical crop size.</param>
        /// <param name="processingOptions">Processing options.</param>
        public SpatialPicture Crop(int cropWidth, int cropHeight, ProcessingOptions processingOptions = null)
        {
            return Crop(0, 0, cropWidth, cropHeight, processingOptions);
        }

        /// <summary>
        /// Crops the picture by the given boundaries.
        /// </summary>
        /// <param name="cropLeft">Left crop boundary.</param>
        /// <param name="cropTop">Top crop boundary.</param>
        /// <param name="cropWidth">Horizontal crop size.</param>
        /// <param name="cropHeight">Vertical crop size.</param>
        /// <param name="processingOptions">Processing options.</param>
        public SpatialPicture Crop(int cropLeft, int cropTop, int cropWidth, int cropHeight, ProcessingOptions processingOptions = null)
        {
            // Cropping reads the pixel arrays directly, so it rejects cached pictures.
            Checks.CheckFalse(IsCached);
            // The crop bounds are inclusive, hence the -1. For example, left 10 and width 5 cover
            // columns 10..14. A zero width or height gives a right or bottom edge below the left
            // or top edge.
            IntegerBounds pictureBounds = new IntegerBounds(Size), cropBounds = new IntegerBounds(cropLeft, cropTop, cropLeft + cropWidth - 1, cropTop + cropHeight - 1);
            // The crop must lie fully inside the picture; nothing is clipped.
            Checks.CheckTrue(pictureBounds.Contains(cropBounds));

            // GetProperties returns properties that are edited here for the result, so the cast
            // result must be a separate copy for this to leave the source untouched.
            SpatialPictureProperties cropProperties = GetProperties() as SpatialPictureProperties;
            cropProperties.Width = cropWidth;
            cropProperties.Height = cropHeight;
            SpatialPicture result = new SpatialPicture(cropProperties, processingOptions);
            CopyTo(result, cropBounds.LeftTop, IntegerPoint.Zero, cropBounds.Size, processingOptions);
            return result;
        }

        /// <summary>
        /// Downsamples the given picture.
        /// </summary>
        /// <param name="samplingFactorHorizontal">Horizontal downsampling factor.</param>
        /// <param name="samplingFactorVertical">Vertical downsampling factor.</param>
        /// <param name="processingOptions">Processing options.</param>
        /// <returns>Downsampled picture.</returns>
        public SpatialPicture Downsample(int samplingFactorHorizontal, int samplingFactorVertical, ProcessingOptions processingOptions = null)
        {
            Checks.CheckFalse(IsCached);
            int originalWidth = Width, originalHeight = Height;
            // A factor must be between 1 and the picture dimension, so the result is at least one
            // pixel wide and tall.
            Checks.CheckBounds(samplingFactorHorizontal, 1, originalWidth);
            Checks.CheckBounds(samplingFactorVertical, 1, originalHeight);

            // Integer division drops leftover edge pixels. For example, a width of 10 with factor
            // 3 gives 3 output columns and ignores column 9.
            int result_width = originalWidth / samplingFactorHorizontal, result_height = originalHeight / samplingFactorVertical;
            // With both factors at 1 the result is a clone, so the caller always gets a new
            // picture.
            if (samplingFactorHorizontal == 1 && samplingFactorVertical == 1)
                return (SpatialPicture)Clone(processingOptions);

            SpatialPicture result = null;

            // spatial domain
            SpatialPictureProperties resultProperties = GetProperties() as SpatialPictureProperties;
            resultProperties.Width = result_width;
            resultProperties.Height = result_height;
            GpuProcessingInfo gpuProcessingInfo;
            // This call may replace processingOptions. The updated options are used to build the
            // result.
            Properties.GetProcessingInfo(ref processingOptions, out gpuProcessingInfo);

            if (gpuProcessingInfo.UseGpu)
            {
                // On the GPU path the result picture is created inside the launch, so it is
                // allocated in that GPU context.
                GpuProvider.Launch(processingOptions, gpuProcessingInfo, () =>
                {
                    result = new SpatialPicture(resultProperties, processingOptions);
                    Downsample(samplingFactorHorizontal, samplingFactorVertical, result, processingOptions);
                });
            }
            else
            {
                result = new SpatialPicture(resultProperties, processingOptions);
                Downsample(samplingFactorHorizontal, samplingFactorVertical, result, processingOptions); 
            }
            return result;
       }

        /// <summary>
        /// Downsamples the given picture.
        /// </summary>
        /// <param name="samplingFactorHorizontal">Horizontal downsampling factor.</param>
        /// <param name="samplingFactorVertical">Vertical downsampling factor.</param>
        /// <param name="pictureOutput">Output downsampled picture.</param>
        /// <param name="processingOptions">Processing options.</param>
        public void Downsample(int samplingFactorHorizontal, int samplingFactorVertical, SpatialPicture pictureOutput, ProcessingOptions processingOptions = null)
        {
            Checks.CheckFalse(IsCached);
            int originalWidth = Width, originalHeight = Height;
            int result_width = originalWidth / samplingFactorHorizontal, result_height = originalHeight / samplingFactorVertical;
            Checks.CheckBounds(samplingFactorHorizontal, 1, originalWidth);
            Checks.CheckBounds(samplingFactorVertical, 1, originalHeight);

            // The output must match the bit depth and color space of the source, because the loops
            // cast both Data arrays to the same element type.
            Checks.CheckTrue(IsCompatibleWith(pictureOutput, PictureComparisons.BitDepth | PictureComparisons.ColorSpace));

            // The output may be larger than the downsampled size. Only the top-left result_width
            // by result_height area is written.
            Checks.CheckTrue(pictureOutput.Width >= result_width && pictureOutput.Height >= result_height);

            if (samplingFactorHorizontal == 1 && samplingFactorVertical == 1)
                CopyTo(pictureOutput);
            else
            {
                GpuProcessingInfo gpuProcessingInfo;
                GetProcessingInfo(ref processingOptions, out gpuProcessingInfo);

                if (gpuProcessingInfo.UseGpu)
                {
                    GpuProvider.Launch(processingOptions, gpuProcessingInfo, () =>
                    {
                    });
                }
                else
                {
                    int original_x, original_y, sq;

                    // The loops below are the CPU path. The four bit depths repeat the same three
                    // loop shapes, differing only in element type and accumulator type.
                    switch (BitDepth)
                    {
                        case BitDepth.Bpp8:
                            var data_8 = Data as byte[,,];
                            var result_8 = pictureOutput.Data as byte[,,];
                            // The divisor is the block area, so each output pixel is the mean of
                            // samplingFactorHorizontal * samplingFactorVertical source pixels.
                            sq = samplingFactorHorizontal * samplingFactorVertical;

                            // With a vertical factor of 1, each source row maps to the output row
                            // of the same index, and only columns are averaged.
                            if (samplingFactorVertical == 1)
                            {
                                for (int p = 0; p < Planes; p++)
                                {
                                    for (int j = 0; j < originalHeight; ++j)
                                    {
                                        int i = 0;
                                        for (original_x = 0; i < result_width; ++i, original_x += samplingFactorHorizontal)
                                        {
                                            // The int accumulator holds the sum of one block, at
                                            // most 255 times the block area.
                                            int sum = 0;
                                            for (int c = 0; c < samplingFactorHorizontal; c++)
                                                sum += data_8[p, j, original_x + c];
                                            // Integer division truncates the mean toward zero. For
                                            // example, a sum of 5 over 2 pixels gives 2.
                                            result_8[p, j, i] = (byte)(sum / sq);
                                        }
                                    }
                                }
                            }
                            else if (samplingFactorHorizontal == 1)
                            {
                                for (int p = 0; p < Planes; p++)
                                {
                                    for (int i = 0; i < originalWidth; ++i)
                                    {
                                        int j = 0;
                                        for (original_y = 0; j < result_height; ++j, original_y += samplingFactorVertical)
                                        {
                                            int sum = 0;
                                            for (int r = 0; r < samplingFactorVertical; r++)
                                                sum += data_8[p, original_y + r, i];
                                            result_8[p, j, i] = (byte)(sum / sq);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                for (int p = 0; p < Planes; p++)
                                {
                                    // In the general case, y and x track the top-left source pixel
                                    // of the block that output pixel (j, i) is averaged from.
                                    for (int j = 0, y = 0; j < result_height; ++j, y += samplingFactorVertical)
                                    {
                                        for (int i = 0, x = 0; i < result_width; ++i, x += samplingFactorHorizontal)
                                        {
                                            int sum = 0;
                                            for (int r = 0; r < samplingFactorVertical; r++)
                                                for (int c = 0; c < samplingFactorHorizontal; c++)
                                                    sum += data_8[p, y + r, x + c];
                                            result_8[p, j, i] = (byte)(sum / sq);
                                        }
                                    }
                                }
                            }                         
                            break;

                        case BitDepth.Bpp16:
                            var data_16 = Data as ushort[, ,];
                            var result_16 = pictureOutput.Data as ushort[, ,];
                            sq = samplingFactorHorizontal * samplingFactorVertical;

                            if (samplingFactorVertical == 1)
                            {
                                for (int p = 0; p < Planes; p++)
                                {
                                    for (int j = 0; j < originalHeight; ++j)
                                    {
                                        int i = 0;
                                        for (original_x = 0; i < result_width; ++i, original_x += samplingFactorHorizontal)
                                        {
                                            // The int accumulator allows a block of up to about
                                            // 32768 pixels at 65535 each before overflowing.
                                            int sum = 0;
                                            for (int c = 0; c < samplingFactorHorizontal; c++)
                                                sum += data_16[p, j, original_x + c];
                                            // The mean is truncated like the 8-bit path.
                                            result_16[p, j, i] = (ushort)(sum / sq);
                                        }
                                    }
                                }
                            }
                            else if (samplingFactorHorizontal == 1)
                            {
                                for (int p = 0; p < Planes; p++)
                                {
                                    for (int i = 0; i < originalWidth; ++i)
                                    {
                                        int j = 0;
                                        for (original_y = 0; j < result_height; ++j, original_y += samplingFactorVertical)
                                        {
                                            int sum = 0;
                                            for (int r = 0; r < samplingFactorVertical; r++)
                                                sum += data_16[p, original_y + r, i];
                                            result_16[p, j, i] = (ushort)(sum / sq);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                for (int p = 0; p < Planes; p++)
                                {
                                    for (int j = 0, y = 0; j < result_height; ++j, y += samplingFactorVertical)
                                    {
                                        for (int i = 0, x = 0; i < result_width; ++i, x += samplingFactorHorizontal)
                                        {
                                            int sum = 0;
                                            for (int r = 0; r < samplingFactorVertical; r++)
                                                for (int c = 0; c < samplingFactorHorizontal; c++)
                                                    sum += data_16[p, y + r, x + c];
                                            result_16[p, j, i] = (ushort)(sum / sq);
                                        }
                                    }
                                }
                            }  
                            break;


                        case BitDepth.Bpp32:
                            var data_32 = Data as float[, ,];
                            var result_32 = pictureOutput.Data as float[, ,];
                            sq = samplingFactorHorizontal * samplingFactorVertical;

                            if (samplingFactorVertical == 1)
                            {
                                for (int p = 0; p < Planes; p++)
                                {
                                    for (int j = 0; j < originalHeight; ++j)
                                    {
                                        int i = 0;
                                        for (original_x = 0; i < result_width; ++i, original_x += samplingFactorHorizontal)
                                        {
                                            // Float sums are not rounded when stored, so the
                                            // output keeps the exact mean of the block, within
                                            // float precision.
                                            float sum = 0;
                                            for (int c = 0; c < samplingFactorHorizontal; c++)
                                                sum += data_32[p, j, original_x + c];
                                            result_32[p, j, i] = sum / sq;
                                        }
                                    }
                                }
                            }
                            else if (samplingFactorHorizontal == 1)
                            {
                                for (int p = 0; p < Planes; p++)
                                {
                                    for (int i = 0; i < originalWidth; ++i)
                                    {
                                        int j = 0;
                                        for (original_y = 0; j < result_height; ++j, original_y += samplingFactorVertical)
                                        {
                                            float sum = 0;
                                            for (int r = 0; r < samplingFactorVertical; r++)
                                                sum += data_32[p, original_y + r, i];
                                            result_32[p, j, i] = sum / sq;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                for (int p = 0; p < Planes; p++)
                                {
                                    for (int j = 0, y = 0; j < result_height; ++j, y += samplingFactorVertical)
                                    {
                                        for (int i = 0, x = 0; i < result_width; ++i, x += samplingFactorHorizontal)
                                        {
                                            float sum = 0;
                                            for (int r = 0; r < samplingFactorVertical; r++)
                                                for (int c = 0; c < samplingFactorHorizontal; c++)
                                                    sum += data_32[p, y + r, x + c];
                                            result_32[p, j, i] = sum / sq;
                                        }
                                    }
                                }
                            }
                            break;


                        case BitDepth.Bpp64:
                            var data_64 = Data as double[, ,];
                            var result_64 = pictureOutput.Data as double[, ,];
                            sq = samplingFactorHorizontal * samplingFactorVertical;

                            if (samplingFactorVertical == 1)
                            {
                                for (int p = 0; p < Planes; p++)
                                {
                                    for (int j = 0; j < originalHeight; ++j)
                                    {
                                        int i = 0;
                                        for (original_x = 0; i < result_width; ++i, original_x += samplingFactorHorizontal)
                                        {
                                            double sum = 0;
                                            for (int c = 0; c < samplingFactorHorizontal; c++)
                                                sum += data_64[p, j, original_x + c];
                                            result_64[p, j, i] = sum / sq;
                                        }
                                    }
                                }
                            }
                            else if (samplingFactorHorizontal == 1)
                            {
                                for (int p = 0; p < Planes; p++)
                                {
                                    for (int i = 0; i < originalWidth; ++i)
                                    {
                                        int j = 0;
                                        for (original_y = 0; j < result_height; ++j, original_y += samplingFactorVertical)
                                        {
                                            double sum = 0;
                                            for (int r = 0; r < samplingFactorVertical; r++)
                                                sum += data_64[p, original_y + r, i];
                                            result_64[p, j, i] = sum / sq;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                for (int p = 0; p < Planes; p++)
                                {
                                    for (int j = 0, y = 0; j < result_height; ++j, y += samplingFactorVertical)
                                    {
                                        for (int i = 0, x = 0; i < result_width; ++i, x += samplingFactorHorizontal)
                                        {
                                            double sum = 0;
                                            for (int r = 0; r < samplingFactorVertical; r++)
                                                for (int c = 0; c < samplingFactorHorizontal; c++)
                                                    sum += data_64[p, y + r, x + c];
                                            result_64[p, j, i] = sum / sq;
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }
    }
}
