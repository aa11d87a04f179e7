// For Visual Studio
#define CUDAFY_TRANSLATE
#define CUDAFY_TRANSLATE_VISUAL_STUDIO

using System;
using Checks = CalneDor.Core.Checks;
using Cudafy;
using Cudafy.Host;
using Cudafy.Translator;
using CalneDor.Core;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;
using CalneDor.Base;
using CalneDor.Base.Pictures;
using MathNet.Numerics;

namespace CalneDor.Stitching.DirectAlignment
{
    /// <summary>
    /// Sum of Squared Differences (SSD) template matching.
    /// </summary>
    public sealed class SsdTemplateMatching : TemplateMatching
    {
        #region Protected methods

        /// <summary>
        /// Allowed processing modes.
        /// </summary>
        protected override ProcessingModes AllowedProcessingModes => ProcessingModes.Cpu | ProcessingModes.InternalMtGpu;

        /// <summary>
        /// Matching method.
        /// </summary>
        public override TemplateMatchingType Type => TemplateMatchingType.SumSquaredDifferences;

        /// <summary>
        /// Matches the template.
        /// </summary>
        protected override void MatchTemplate(PictureData pictureDataImage, PictureData pictureDataTemplate, PictureData pictureDataWeightImage, PictureData pictureDataWeightTemplate,
            IntegerBounds imageBounds, IntegerBounds templateBounds, IntegerPoint initialPositionImage, IntegerSize searchSize, double[,] dataError, GpuProcessingInfo processingInfo)
        {
            int maxWidth = 0;
            for (int i = 0, left = initialPositionImage.X; i < searchSize.Width; i++, left++)
            {
                IntegerBounds boundsTemplateSearch = templateBounds.Position(left, initialPositionImage.Y);
                IntegerBounds boundsSearch = boundsTemplateSearch.Intersect(imageBounds);

                maxWidth = Math.Max(maxWidth, boundsSearch.Width);
            }

            Action actionGpuStart = null;
            Action actionRelease = null;

            Func<int, int, int, int, int, int, double> actionMatch;
            if (pictureDataWeightImage != null)
            {
                Checks.CheckTrue(imageBounds.Right < PictureWeightImage.Width && imageBounds.Bottom < PictureWeightImage.Height);
                Checks.CheckTrue(templateBounds.Right < PictureWeightTemplate.Width && templateBounds.Bottom < PictureWeightTemplate.Height);

                if (processingInfo.UseGpu)
                {
                    int[] dataBounds = null;
                    float[] dataSum = null;
                    float[] dataNorm = null;

                    float[] sum = null;
                    float[] norm = null;

                    // Action for start on GPU
                    actionGpuStart = delegate
                    {
                        GPGPU gpu = processingInfo.Device.Gpu;

                        dataBounds = gpu.Allocate<int>(6);
                        dataSum = gpu.Allocate<float>(maxWidth);
                        dataNorm = gpu.Allocate<float>(maxWidth);

                        sum = new float[maxWidth];
                        norm = new float[maxWidth];
                    };

                    // Action for matching the template on GPU
                    actionMatch = delegate(int left, int top, int leftTemplate, int topTemplate, int width, int height)
                    {
                        GPGPU gpu = processingInfo.Device.Gpu;
                        GpuLaunchInfo gpuLaunchInfo = processingInfo.GetLaunchInfo(width);

                        int[] bounds = new int[] { left, top, leftTemplate, topTemplate, width, height };

                        gpu.CopyToDevice(bounds, dataBounds);
                        gpu.Set(dataSum);
                        gpu.Set(dataNorm);
                        if (pictureDataImage.IsSigned)
                            gpu.Launch(gpuLaunchInfo.BlocksPerGrid, gpuLaunchInfo.ThreadsPerBlock, KernelSsdTemplateMatchingSumColumnWeighted8S,
                                (short[,,])pictureDataImage.Data, (short[,,])pictureDataTemplate.Data, (byte[,,])pictureDataWeightImage.Data, (byte[,,])pictureDataWeightTemplate.Data, dataBounds, dataSum, dataNorm);
                        else
                            gpu.Launch(gpuLaunchInfo.BlocksPerGrid, gpuLaunchInfo.ThreadsPerBlock, KernelSsdTemplateMatchingSumColumnWeighted8,
                                (byte[,,])pictureDataImage.Data, (byte[,,])pictureDataTemplate.Data, (byte[,,])pictureDataWeightImage.Data, (byte[,,])pictureDataWeightTemplate.Data, dataBounds, dataSum, dataNorm);

                        gpu.CopyFromDevice(dataSum, sum);
                        gpu.CopyFromDevice(dataNorm, norm);

                        float sumAll = 0;
                        float normAll = 0;
                        for (int i = 0; i < width; i++)
                        {
                            sumAll += sum[i];
                            normAll += norm[i];
                        }

                        return MathNet.Numerics.Precision.AlmostEqual(normAll, 0) ? 1 : sumAll / (normAll * 255d * 255d);
                    };

                    // Action for releasing memory on GPU
                    actionRelease = delegate
                    {
                        GPGPU gpu = processingInfo.Device.Gpu;

                        gpu.Free(dataBounds);
                        gpu.Free(dataSum);
                        gpu.Free(dataNorm);
                    };
                }
                else
                {
                    float[] LutAlpha = new float[256];
                    for (int i = 0; i < 256; i++)
                        LutAlpha[i] = i / 255.0f;

                    byte[,,] dataWeightImage = (byte[,,])pictureDataWeightImage.Data;
                    byte[,,] dataWeightTemplate = (byte[,,])pictureDataWeightTemplate.Data;

                    // Actions to use during matching
                    if (pictureDataImage.IsSigned)
                    {
                        short[,,] data8Image = (short[,,])pictureDataImage.Data;
                        short[,,] data8Template = (short[,,])pictureDataTemplate.Data;

                        actionMatch = delegate(int left, int top, int leftTemplate, int topTemplate, int width, int height)
                        {
                            float sumAll = 0;
                            float normAll = 0;

                            for (int j = 0, k = top, kt = topTemplate; j < height; j++, k++, kt++)
                            {
                                for (int i = 0, l = left, lt = leftTemplate; i < width; i++, l++, lt++)
                                {
                                    float item = data8Image[0, k, l] - data8Template[0, kt, lt];
                                    float weight = LutAlpha[dataWeightImage[0, k, l]] * LutAlpha[dataWeightTemplate[0, kt, lt]];
                                    item = item * item * weight;

                                    sumAll += item;
                                    normAll += weight;
                                }
                            }

                            return MathNet.Numerics.Precision.AlmostEqual(normAll, 0) ? 1 : sumAll / (normAll * 255 * 255);
                        };
                    }
                    else
                    {
                        byte[,,] data8Image = (byte[,,])pictureDataImage.Data;
                        byte[,,] data8Template = (byte[,,])pictureDataTemplate.Data;

                        actionMatch = delegate(int left, int top, int leftTemplate, int topTemplate, int width, int height)
                        {
                            float sumAll = 0;
                            float normAll = 0;

                            for (int j = 0, k = top, kt = topTemplate; j < height; j++, k++, kt++)
                            {
                                for (int i = 0, l = left, lt = leftTemplate; i < width; i++, l++, lt++)
                                {
                                    float item = data8Image[0, k, l] - data8Template[0, kt, lt];
                                    float weight = LutAlpha[dataWeightImage[0, k, l]] * LutAlpha[dataWeightTemplate[0, kt, lt]];
                                    item = item * item * weight;

                                    sumAll += item;
                                    normAll += weight;
                                }
                            }

                            return MathNet.Numerics.Precision.AlmostEqual(normAll, 0) ? 1 : sumAll / (normAll * 255 * 255);
                        };
                    }
                }
            }
            else
            {
                if (processingInfo.UseGpu)
                {
                    int[] dataBounds = null;
                    float[] dataSum = null;

                    float[] sum = null;

                    // Action for start on GPU
                    actionGpuStart = delegate
                    {
                        GPGPU gpu = processingInfo.Device.Gpu;

                        dataBounds = gpu.Allocate<int>(6);
                        dataSum = gpu.Allocate<float>(maxWidth);

                        sum = new float[maxWidth];
                    };

                    // Action for matching the template on GPU
                    actionMatch = delegate(int left, int top, int leftTemplate, int topTemplate, int width, int height)
                    {
                        GPGPU gpu = processingInfo.Device.Gpu;
                        GpuLaunchInfo gpuLaunchInfo = processingInfo.GetLaunchInfo(width);

                        int[] bounds = new int[] { left, top, leftTemplate, topTemplate, width, height };

                        gpu.CopyToDevice(bounds, dataBounds);
                        gpu.Set(dataSum);
                        if (pictureDataImage.IsSigned)
                            gpu.Launch(gpuLaunchInfo.BlocksPerGrid, gpuLaunchInfo.ThreadsPerBlock, KernelSsdTemplateMatchingSumColumn8S,
                                (short[,,])pictureDataImage.Data, (short[,,])pictureDataTemplate.Data, dataBounds, dataSum);
                        else
                            gpu.Launch(gpuLaunchInfo.BlocksPerGrid, gpuLaunchInfo.ThreadsPerBlock, KernelSsdTemplateMatchingSumColumn8,
                                (byte[,,])pictureDataImage.Data, (byte[,,])pictureDataTemplate.Data, dataBounds, dataSum);

                        gpu.CopyFromDevice(dataSum, sum);

                        float sumAll = 0;
                        for (int i = 0; i < width; i++)
                            sumAll += sum[i];

                        return sumAll / ((double)width * (double)height * 255 * 255);
                    };

                    // Action for releasing memory on GPU
                    actionRelease = delegate
                    {
                        GPGPU gpu = processingInfo.Device.Gpu;

                        gpu.Free(dataBounds);
                        gpu.Free(dataSum);
                    };
                }
                else
                {
                    // Actions to use during matching
                    if (pictureDataImage.IsSigned)
                    {
                        short[,,] data8Image = (short[,,])pictureDataImage.Data;
                        short[,,] data8Template = (short[,,])pictureDataTemplate.Data;

                        actionMatch = delegate(int left, int top, int leftTemplate, int topTemplate, int width, int height)
                        {
                            float sumAll = 0;
                            for (int j = 0, k = top, kt = topTemplate; j < height; j++, k++, kt++)
                            {
                                for (int i = 0, l = left, lt = leftTemplate; i < width; i++, l++, lt++)
                                {
                                    float item = data8Image[0, k, l] - data8Template[0, kt, lt];
                                    item *= item;

                                    sumAll += item;
                                }
                            }

                            return sumAll / ((double)width * (double)height * 255 * 255);
                        };
                    }
                    else
                    {
                        byte[,,] data8Image = (byte[,,])pictureDataImage.Data;
                        byte[,,] data8Template = (byte[,,])pictureDataTemplate.Data;

                        actionMatch = delegate(int left, int top, int leftTemplate, int topTemplate, int width, int height)
                        {
                            float sumAll = 0;
                            for (int j = 0, k = top, kt = topTemplate; j < height; j++, k++, kt++)
                            {
                                for (int i = 0, l = left, lt = leftTemplate; i < width; i++, l++, lt++)
                                {
                                    float item = data8Image[0, k, l] - data8Template[0, kt, lt];
                                    item *= item;

                                    sumAll += item;
                                }
                            }

                            return sumAll / ((double)width * (double)height * 255 * 255);
                        };
                    }
                }
            }

            // Action to start
            Action actionStart = delegate { };
            if (processingInfo.UseGpu)
                actionStart = delegate { actionGpuStart(); };

            // Process all from image
            Action processAction = delegate
            {
                actionStart();

                for (int j = 0, top = initialPositionImage.Y; j < searchSize.Height; j++, top++)
                {
                    for (int i = 0, left = initialPositionImage.X; i < searchSize.Width; i++, left++)
                    {
                        IntegerBounds boundsTemplateSearch = templateBounds.Position(left, top);
                        IntegerBounds boundsSearch = boundsTemplateSearch.Intersect(imageBounds);

                        if (boundsSearch.IsZero) // Search is invalid
                        {
                            dataError[j, i] = 1;
                            continue;
                        }

                        dataError[j, i] = actionMatch(
                            boundsSearch.Left, boundsSearch.Top,
                            templateBounds.Left + (boundsSearch.Left - boundsTemplateSearch.Left), templateBounds.Top + (boundsSearch.Top - boundsTemplateSearch.Top),
                            boundsSearch.Width, boundsSearch.Height);
                    }
                }

                if (processingInfo.UseGpu)
                    actionRelease();
            };

            // Process all
            if (processingInfo.UseGpu)
                GpuProvider.Launch(ProcessingOptions, processingInfo, processAction);
            else
                processAction();
        }

        #endregion

        #region CUDA kernels

#if (CUDAFY_TRANSLATE)
#if (CUDAFY_TRANSLATE_VISUAL_STUDIO)
        [Cudafy]
        public static void KernelSsdTemplateMatchingSumColumn8(GThread thread, byte[, ,] dataImage, byte[, ,] dataTemplate, int[] bounds, float[] sum)
        {
			int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;

			if (x >= bounds[4])
				return;

            int left = bounds[0] + x;
			int leftTemplate = bounds[2] + x;
            float sumColumn = 0;

			int j = 0;
			for (int top = bounds[1], topTemplate = bounds[3]; j < bounds[5]; j++, top++, topTemplate++)
			{
				int item = dataImage[0, top, left] - dataTemplate[0, topTemplate, leftTemplate];
                sumColumn += item * item;
			}

			sum[x] = sumColumn;
		}

		[Cudafy]
        public static void KernelSsdTemplateMatchingSumColumn8S(GThread thread, short[, ,] dataImage, short[, ,] dataTemplate, int[] bounds, float[] sum)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;

			if (x >= bounds[4])
				return;

			int left = bounds[0] + x;
			int leftTemplate = bounds[2] + x;
			float sumColumn = 0;

			int j = 0;
			for (int top = bounds[1], topTemplate = bounds[3]; j < bounds[5]; j++, top++, topTemplate++)
			{
				int item = dataImage[0, top, left] - dataTemplate[0, topTemplate, leftTemplate];
				sumColumn += item * item;
			}

			sum[x] = sumColumn;
		}

		[Cudafy]
        public static void KernelSsdTemplateMatchingSumColumnWeighted8(GThread thread, byte[, ,] dataImage, byte[, ,] dataTemplate, byte[, ,] dataWeightImage, byte[, ,] dataWeightTemplate, int[] bounds, float[] sum,
            float[] norm)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;

			if (x >= bounds[4])
				return;

			int left = bounds[0] + x;
			int leftTemplate = bounds[2] + x;
			float sumColumn = 0;
			float normColumn = 0;

			int j = 0;
			for (int top = bounds[1], topTemplate = bounds[3]; j < bounds[5]; j++, top++, topTemplate++)
			{
				float item = dataImage[0, top, left] - dataTemplate[0, topTemplate, leftTemplate];
				float weight = dataWeightImage[0, top, left] / 255.0f * (dataWeightTemplate[0, topTemplate, leftTemplate] / 255.0f);
                sumColumn += item * item * weight;
				normColumn += weight;
			}
			sum[x] = sumColumn;
			norm[x] = normColumn;
		}
		
		[Cudafy]
        public static void KernelSsdTemplateMatchingSumColumnWeighted8S(GThread thread, short[, ,] dataImage, short[, ,] dataTemplate, byte[, ,] dataWeightImage, byte[, ,] dataWeightTemplate, int[] bounds, float[] sum,
            float[] norm)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;

			if (x >= bounds[4])
				return;

			int left = bounds[0] + x;
			int leftTemplate = bounds[2] + x;
            float sumColumn = 0;
            float normColumn = 0;

			int j = 0;
			for (int top = bounds[1], topTemplate = bounds[3]; j < bounds[5]; j++, top++, topTemplate++)
			{
				float item = dataImage[0, top, left] - dataTemplate[0, topTemplate, leftTemplate];
                float weight = dataWeightImage[0, top, left] / 255.0f * (dataWeightTemplate[0, topTemplate, leftTemplate] / 255.0f);
                sumColumn += item * item * weight;
                normColumn += weight;
			}
			sum[x] = sumColumn;
			norm[x] = normColumn;
		}
#endif
#endif

        #endregion
    }
}
