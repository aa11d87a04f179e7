/*
 * Resamples a source picture at fractional positions. Concrete subclasses, chosen by FromType,
 * supply the per-pixel GetPixel kernels for each sample type, and this base class drives them over
 * whole pictures. InterpolateImage reads a three-plane float coordinate picture that gives, for
 * every target pixel, a source x, a source y and a mask value. It writes the sampled values to
 * that target pixel, either through a subclass's GPU routine or through a CPU loop for each bit
 * depth. The CopyPixel methods sample one position into a per-instance buffer and copy it into a
 * target array. Clamp and Mirror are static helpers that fold out-of-range indices back into [0,
 * bound].
 */
using System;

using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;
using CalneDor.Licensing;

namespace CalneDor.Base.Imaging.Interpolation
{
    /// <summary>
    /// Arrays are indexed [plane, y, x] throughout. The bound arguments given to GetPixel are the
    /// largest valid column and row (width minus one, height minus one), not the sizes.
    /// </summary>
    public abstract class Interpolation
    {
        /// <summary>
        /// Scratch buffers, one per sample type, each holding one value per plane. The CopyPixel
        /// methods fill and read them, so every call overwrites whatever the previous call on the
        /// same instance left there.
        /// </summary>
        protected readonly byte[] values8;
        protected readonly UInt16[] values16;
        protected readonly Int16[] values16S;
        protected readonly Int32[] values32S;
        protected readonly float[] values32F;
        protected readonly Double[] values64F;

        public abstract int Radius { get; }

        /// <summary>
        /// Each GetPixel overload samples all planes of source at (x, y) and writes one value per
        /// plane into values. The callers in this class pass arrays of exactly planes entries.
        /// Overloads with the same name are told apart only by their array type, for example
        /// unsigned versus signed 16-bit, or Int32 versus float.
        /// </summary>
        public abstract void GetPixel8(byte[,,] source, int planes,
            int boundX, int boundY, double x, double y, byte[] values);
        public abstract void GetPixel16(UInt16[,,] source, int planes,
            int boundX, int boundY, double x, double y, UInt16[] values);
        public abstract void GetPixel16(Int16[,,] source, int planes,
            int boundX, int boundY, double x, double y, Int16[] values);
        public abstract void GetPixel32(Int32[,,] source, int planes,
            int boundX, int boundY, double x, double y, Int32[] values);
        public abstract void GetPixel32(float[,,] source, int planes,
            int boundX, int boundY, double x, double y, float[] values);
        public abstract void GetPixel64(Double[,,] source, int planes,
            int boundX, int boundY, double x, double y, Double[] values);


        /// <summary>
        /// The type initializer runs the image-interpolation license check once. It runs before the
        /// first instance is constructed or any static member such as FromType or Clamp is used.
        /// </summary>
        static Interpolation() { CalneDor.Licensing.Checks.CheckLicense(Features.ImageInterpolation); }

        protected Interpolation(int planes)
        {
            // Zero or negative plane counts are rejected before the buffers are sized, so all six
            // buffers hold exactly planes entries.
            CalneDor.Core.Checks.CheckTrue(planes > 0);

            values8 = new byte[planes];
            values16 = new UInt16[planes];
            values16S = new Int16[planes];
            values32S = new Int32[planes];
            values32F = new float[planes];
            values64F = new Double[planes];
        }


        /// <summary>
        /// Maps the enum to its concrete subclass. Any value other than the three handled ones,
        /// including an undefined integer cast to the enum, ends in an ApplicationException whose
        /// message includes the type.
        /// </summary>
        public static Interpolation FromType(InterpolationType type, int planes)
        {
            CalneDor.Core.Checks.CheckTrue(planes > 0);

            switch (type)
            {
                case InterpolationType.NearestNeighbor:
                    return new NearestNeighborInterpolation(planes);
                case InterpolationType.Bilinear:
                    return new BilinearInterpolation(planes);
                case InterpolationType.Bicubic:
                    return new BicubicInterpolation(planes);
                default:
                    throw new ApplicationException(
                        String.Format(Labels.CannotHandleInterpType, type));
            }
        }

        /// <summary>
        /// Pins value into [0, bound]: with bound 9, -1 gives 0, 12 gives 9 and 4 stays 4.
        /// </summary>
        public static int Clamp(int value, int bound)
        {
            if (value < 0) { return 0; }
            if (value > bound) { return bound; }
            return value;
        }

        public static double Clamp(double value, double bound)
        {
            if (value < 0) { return 0; }
            if (value > bound) { return bound; }
            return value;
        }

        /// <summary>
        /// Reflects out-of-range values back by remainders: with bound 10, -3 gives 3, -13 gives 3,
        /// 12 gives 10 - 2 = 8 and 25 gives 10 - 5 = 5. Values already in [0, bound] come back
        /// unchanged.
        /// </summary>
        public static int Mirror(int value, int bound)
        {
            if (value < 0) { return -value % bound; }
            if (value > bound) { return bound - value % bound; }
            return value;
        }

        /// <summary>
        /// Does the same reflection on doubles, where % keeps the fraction: with bound 4.0, -2.5
        /// gives 2.5 and 5.5 gives 4 - 1.5 = 2.5.
        /// </summary>
        public static double Mirror(double value, double bound)
        {
            if (value < 0) { return -value % bound; }
            if (value > bound) { return bound - value % bound; }
            return value;
        }


        /// <summary>
        /// Samples the source at a fractional position into the instance buffer, then copies one
        /// value per plane into target at [p, yTarget, xTarget]. The other CopyPixel overloads
        /// follow the same two steps for their own sample type.
        /// </summary>
        public void CopyPixel8(byte[,,] target, int xTarget, int yTarget, byte[,,] source,
            double xSource, double ySource, int planes, int boundX, int boundY)
        {
            GetPixel8(source, planes, boundX, boundY, xSource, ySource, values8);
            for (int p = 0; p < planes; p++) { target[p, yTarget, xTarget] = values8[p]; }
        }

        public void CopyPixel16(UInt16[,,] target, int xTarget, int yTarget, UInt16[,,] source,
            double xSource, double ySource, int planes, int boundX, int boundY)
        {
            GetPixel16(source, planes, boundX, boundY, xSource, ySource, values16);
            for (int p = 0; p < planes; p++) { target[p, yTarget, xTarget] = values16[p]; }
        }

        public void CopyPixel16(Int16[,,] target, int xTarget, int yTarget, Int16[,,] source,
            double xSource, double ySource, int planes, int boundX, int boundY)
        {
            GetPixel16(source, planes, boundX, boundY, xSource, ySource, values16S);
            for (int p = 0; p < planes; p++) { target[p, yTarget, xTarget] = values16S[p]; }
        }

        public void CopyPixel32(Int32[,,] target, int xTarget, int yTarget, Int32[,,] source,
            double xSource, double ySource, int planes, int boundX, int boundY)
        {
            GetPixel32(source, planes, boundX, boundY, xSource, ySource, values32S);
            for (int p = 0; p < planes; p++) { target[p, yTarget, xTarget] = values32S[p]; }
        }

        public void CopyPixel32(float[,,] target, int xTarget, int yTarget, float[,,] source,
            double xSource, double ySource, int planes, int boundX, int boundY)
        {
            GetPixel32(source, planes, boundX, boundY, xSource, ySource, values32F);
            for (int p = 0; p < planes; p++) { target[p, yTarget, xTarget] = values32F[p]; }
        }

        public void CopyPixel64(Double[,,] target, int xTarget, int yTarget, Double[,,] source,
            double xSource, double ySource, int planes, int boundX, int boundY)
        {
            GetPixel64(source, planes, boundX, boundY, xSource, ySource, values64F);
            for (int p = 0; p < planes; p++) { target[p, yTarget, xTarget] = values64F[p]; }
        }


        /// <summary>
        /// Subclasses implement the GPU path here. InterpolateImage calls it only once all three
        /// pictures it passes are on the GPU.
        /// </summary>
        protected abstract void InterpolateImageInternal(
            SpatialPicture sourcePicture, SpatialPicture targetPicture,
            CoordsPicture coordsPicture, GpuProcessingInfo processingInfo);

        public void InterpolateImage(
            SpatialPicture pictureSource, SpatialPicture pictureTarget,
            CoordsPicture pictureCoords, ProcessingOptions processingOptions = null)
        {
            // Source and target must agree in domain, location, bit depth and planes, but they may
            // differ in size. The coordinate picture must match the target's width, height, domain
            // and location, because it is indexed with the target's x and y.
            Checks.CheckPicture(pictureSource, true);
            Checks.CheckPicture(pictureTarget, true);
            CalneDor.Core.Checks.CheckTrue(pictureSource.IsCompatibleWith(pictureTarget,
                PictureComparisons.Domain | PictureComparisons.Location | PictureComparisons.BitDepth | PictureComparisons.Planes));
            Checks.CheckPicture(pictureCoords, true);
            CalneDor.Core.Checks.CheckTrue(pictureTarget.IsCompatibleWith(pictureCoords,
                PictureComparisons.Domain | PictureComparisons.Width | PictureComparisons.Height | PictureComparisons.Location));

            GpuProcessingInfo processingInfo;
            // processingOptions is passed by ref and the lambda below captures the variable, so
            // the GPU branch sees whatever options object this call leaves there.
            pictureSource.GetProcessingInfo(ref processingOptions, out processingInfo);

            if (processingInfo.UseGpu)
            {
                GpuProvider.Launch(processingOptions, processingInfo, () =>
                {
                    var opts = processingOptions.WithoutLock();
                    SpatialPicture p0, p1;
                    CoordsPicture p2;

                    // When the inputs already live on the GPU, they are used directly and the
                    // target is written in place. Otherwise GPU copies of all three are made, so
                    // InterpolateImageInternal only receives GPU-located pictures.
                    if (processingInfo.GpuInput)
                    {
                        p0 = pictureSource;
                        p1 = pictureTarget;
                        p2 = pictureCoords;
                    }
                    else
                    {
                        p0 = pictureSource.RelocateNew(PictureLocation.Gpu, opts);
                        p1 = pictureTarget.RelocateNew(PictureLocation.Gpu, opts);
                        p2 = (CoordsPicture)pictureCoords.RelocateNew(PictureLocation.Gpu, opts);
                    }

                    InterpolateImageInternal(p0, p1, p2, processingInfo);

                    // The result is copied back into the caller's target before the temporaries
                    // are disposed, because disposing p1 first would lose it. Only the relocated
                    // copies are disposed, never the caller's pictures.
                    if (!processingInfo.GpuInput)
                    {
                        p1.CopyTo(pictureTarget, opts);

                        p0.Dispose(opts);
                        p1.Dispose(opts);
                        p2.Dispose(opts);
                    }
                });
            }
            else
            {
                // The CPU path walks the target's pixels and uses the source's last column and row
                // as bounds. With a 640-wide source maxX is 639, so a coordinate of 638.7 is
                // sampled while 639.4 is skipped.
                int planes = pictureTarget.Planes;
                int width = pictureTarget.Width;
                int height = pictureTarget.Height;
                int maxX = pictureSource.Width - 1;
                int maxY = pictureSource.Height - 1;

                // Plane 0 holds the source x, plane 1 the source y, and plane 2 a mask, each given
                // per target pixel.
                var dataCoords = (float[,,])pictureCoords.Data;

                // Bpp32 data is read as float and Bpp64 as double. A bit depth not listed here
                // matches no case and leaves the target unchanged.
                switch (pictureSource.BitDepth)
                {
                    case BitDepth.Bpp8:
                        var dataSource8 = (byte[,,])pictureSource.Data;
                        var dataTarget8 = (byte[,,])pictureTarget.Data;
                        // A local buffer is used here, and this variable hides the instance field
                        // of the same name.
                        var values8 = new byte[planes];
                        for (int y = 0; y < height; y++)
                        {
                            for (int x = 0; x < width; x++)
                            {
                                float xTarget = dataCoords[0, y, x];
                                float yTarget = dataCoords[1, y, x];
                                float mTarget = dataCoords[2, y, x];

                                // A zero mask or a position outside the source leaves the target
                                // pixel as it was. Such positions are skipped rather than clamped
                                // or mirrored.
                                if (mTarget == 0) { continue; }
                                if (xTarget < 0) { continue; }
                                if (yTarget < 0) { continue; }
                                if (xTarget > maxX) { continue; }
                                if (yTarget > maxY) { continue; }

                                // The float coordinates widen to double for the call, and maxX and
                                // maxY are passed as the bounds GetPixel works within near the
                                // edges.
                                this.GetPixel8(dataSource8, planes, maxX, maxY, xTarget, yTarget, values8);

                                for (int p = 0; p < planes; p++)
                                {
                                    dataTarget8[p, y, x] = values8[p];
                                }
                            }
                        }
                        break;
                    // The 16-bit branch repeats the 8-bit loop with unsigned 16-bit samples, using
                    // the same mask and range tests.
                    case BitDepth.Bpp16:
                        var dataSource16 = (UInt16[,,])pictureSource.Data;
                        var dataTarget16 = (UInt16[,,])pictureTarget.Data;
                        var values16 = new UInt16[planes];
                        for (int y = 0; y < height; y++)
                        {
                            for (int x = 0; x < width; x++)
                            {
                                float xTarget = dataCoords[0, y, x];
                                float yTarget = dataCoords[1, y, x];
                                float mTarget = dataCoords[2, y, x];

                                if (mTarget == 0) { continue; }
                                if (xTarget < 0) { continue; }
                                if (yTarget < 0) { continue; }
                                if (xTarget > maxX) { continue; }
                                if (yTarget > maxY) { continue; }

                                this.GetPixel16(dataSource16, planes, maxX, maxY, xTarget, yTarget, values16);

                                for (int p = 0; p < planes; p++)
                                {
                                    dataTarget16[p, y, x] = values16[p];
                                }
                            }
                        }
                        break;
                    // The 32-bit branch treats samples as float, not as Int32, and goes through
                    // the float GetPixel32 overload.
                    case BitDepth.Bpp32:
                        var dataSource32 = (float[,,])pictureSource.Data;
                        var dataTarget32 = (float[,,])pictureTarget.Data;
                        var values32 = new float[planes];
                        for (int y = 0; y < height; y++)
                        {
                            for (int x = 0; x < width; x++)
                            {
                                float xTarget = dataCoords[0, y, x];
                                float yTarget = dataCoords[1, y, x];
                                float mTarget = dataCoords[2, y, x];

                                if (mTarget == 0) { continue; }
                                if (xTarget < 0) { continue; }
                                if (yTarget < 0) { continue; }
                                if (xTarget > maxX) { continue; }
                                if (yTarget > maxY) { continue; }

                                this.GetPixel32(dataSource32, planes, maxX, maxY, xTarget, yTarget, values32);
                                for (int p = 0; p < planes; p++)
                                {
                                    dataTarget32[p, y, x] = values32[p];
                                }
                            }
                        }
                        break;
                    // The 64-bit branch samples double data with the same mask and bounds tests,
                    // writing one value per plane.
                    case BitDepth.Bpp64:
                        var dataSource64 = (Double[,,])pictureSource.Data;
                        var dataTarget64 = (Double[,,])pictureTarget.Data;
                        var values64 = new Double[planes];
                        for (int y = 0; y < height; y++)
                        {
                            for (int x = 0; x < width; x++)
                            {
                                float xTarget = dataCoords[0, y, x];
                                float yTarget = dataCoords[1, y, x];
                                float mTarget = dataCoords[2, y, x];

                                if (mTarget == 0) { continue; }
                                if (xTarget < 0) { continue; }
                                if (yTarget < 0) { continue; }
                                if (xTarget > maxX) { continue; }
                                if (yTarget > maxY) { continue; }

                                this.GetPixel64(dataSource64, planes, maxX, maxY, xTarget, yTarget, values64);
                                for (int p = 0; p < planes; p++)
                                {
                                    dataTarget64[p, y, x] = values64[p];
                                }
                            }
                        }
                        break;
                }
            }
        }
    }
}
