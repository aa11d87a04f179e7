using System;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;

namespace CalneDor.Base.Imaging.Jobs
{
    /// <summary>
    /// Executes 1D spatial convolution: the CPU passes, matching the device kernels above.
    /// </summary>
    internal sealed partial class Spatial1DConvolutionJob
    {
        /// <inheritdoc />
        protected override void ConvolveMaskCpu(SpatialPicture pictureInput, ConvolutionKernel kernel,
            ref SpatialPicture pictureOutput)
        {
            ConvolveSeparableCpu(pictureInput, kernel, pictureOutput, false);
        }

        /// <inheritdoc />
        protected override void ConvolveMirrorCpu(SpatialPicture pictureInput, ConvolutionKernel kernel,
            ref SpatialPicture pictureOutput)
        {
            ConvolveSeparableCpu(pictureInput, kernel, pictureOutput, true);
        }

        /// <summary>
        /// Filters the rows with the one-row kernel, then the columns of that result with the same
        /// kernel. Taps outside the picture are skipped (mask method) or reflected (mirror method:
        /// -1 maps to 1, and past the end, width maps to width - 1).
        /// </summary>
        private void ConvolveSeparableCpu(SpatialPicture pictureInput, ConvolutionKernel kernel,
            SpatialPicture pictureOutput, bool mirror)
        {
            double[,] coefficients = kernel.GetKernelDouble();
            int radius = kernel.HRadius;
            int planes = pictureInput.Planes, width = pictureInput.Width, height = pictureInput.Height;

            double[,,] source = ReadSamples(pictureInput);
            var rows = new double[planes, height, width];
            var result = new double[planes, height, width];

            long current = 0;
            long maximum = 2L * planes * height;
            UpdateStatus(current, maximum);

            for (int p = 0; p < planes; p++)
            {
                for (int j = 0; j < height; j++)
                {
                    for (int i = 0; i < width; i++)
                    {
                        double value = 0;
                        for (int jj = -radius; jj <= radius; jj++)
                        {
                            int index;
                            if (TryGetTap(i + jj, width, mirror, out index))
                                value += source[p, j, index] * coefficients[0, radius + jj];
                        }
                        rows[p, j, i] = value;
                    }

                    if (CheckStop())
                        return;
                    UpdateStatus(++current, maximum);
                }
            }

            for (int p = 0; p < planes; p++)
            {
                for (int j = 0; j < height; j++)
                {
                    for (int i = 0; i < width; i++)
                    {
                        double value = 0;
                        for (int jj = -radius; jj <= radius; jj++)
                        {
                            int index;
                            if (TryGetTap(j + jj, height, mirror, out index))
                                value += rows[p, index, i] * coefficients[0, radius + jj];
                        }
                        result[p, j, i] = value;
                    }

                    if (CheckStop())
                        return;
                    UpdateStatus(++current, maximum);
                }
            }

            WriteSamples(result, pictureOutput);
        }

        private static bool TryGetTap(int position, int length, bool mirror, out int index)
        {
            index = position;
            if (position >= 0 && position < length)
                return true;
            if (!mirror)
                return false;
            index = position < 0 ? -position : 2 * length - 1 - position;
            // A kernel wider than the picture would reflect past the other edge.
            index = System.Math.Min(System.Math.Max(index, 0), length - 1);
            return true;
        }

        private static double[,,] ReadSamples(SpatialPicture picture)
        {
            int planes = picture.Planes, width = picture.Width, height = picture.Height;
            var samples = new double[planes, height, width];
            object data = picture.Data;
            for (int p = 0; p < planes; p++)
                for (int j = 0; j < height; j++)
                    for (int i = 0; i < width; i++)
                    {
                        switch (picture.BitDepth)
                        {
                            case BitDepth.Bpp8: samples[p, j, i] = ((byte[,,])data)[p, j, i]; break;
                            case BitDepth.Bpp16: samples[p, j, i] = ((ushort[,,])data)[p, j, i]; break;
                            case BitDepth.Bpp32: samples[p, j, i] = ((float[,,])data)[p, j, i]; break;
                            case BitDepth.Bpp64: samples[p, j, i] = ((double[,,])data)[p, j, i]; break;
                            default: throw new ApplicationException(string.Format(Strings.UnknownEnumValue, picture.BitDepth));
                        }
                    }
            return samples;
        }

        private static void WriteSamples(double[,,] samples, SpatialPicture picture)
        {
            object data = picture.Data;
            for (int p = 0; p < samples.GetLength(0); p++)
                for (int j = 0; j < samples.GetLength(1); j++)
                    for (int i = 0; i < samples.GetLength(2); i++)
                    {
                        double value = samples[p, j, i];
                        switch (picture.BitDepth)
                        {
                            case BitDepth.Bpp8: ((byte[,,])data)[p, j, i] = (byte)System.Math.Round(System.Math.Min(System.Math.Max(value, 0), 255)); break;
                            case BitDepth.Bpp16: ((ushort[,,])data)[p, j, i] = (ushort)System.Math.Round(System.Math.Min(System.Math.Max(value, 0), 65535)); break;
                            case BitDepth.Bpp32: ((float[,,])data)[p, j, i] = (float)value; break;
                            case BitDepth.Bpp64: ((double[,,])data)[p, j, i] = value; break;
                            default: throw new ApplicationException(string.Format(Strings.UnknownEnumValue, picture.BitDepth));
                        }
                    }
        }
    }
}
