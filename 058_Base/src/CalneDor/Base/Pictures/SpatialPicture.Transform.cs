/*
 * Shifts, transposes, masks and rewrites the samples of a SpatialPicture, whose Data is a
 * three-dimensional array indexed [plane, y, x] with an element type set by BitDepth: byte,
 * ushort, float or double. The CPU shift first builds one source-index table per axis, then copies
 * pixels in an order chosen by the sign of the shift. The GPU shift and transpose pass the picture
 * arrays to per-depth kernels, with a launch grid sized from this picture's Width and Height.
 * Every Process overload validates, moves the picture into memory if it lives elsewhere, visits
 * each pixel, then relocates it back to the location it started in.
 */
using System;
using System.Drawing;
using CalneDor.Base.ColorManagement;
using CalneDor.Core;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;

namespace CalneDor.Base.Pictures
{
    public partial class SpatialPicture : Picture, ICacheablePicture
    {
        #region Transform

        /// <summary>
        /// Copies this picture into destination displaced by (shiftRankX, shiftRankY), so
        /// destination pixel (x, y) takes source pixel (x - shiftRankX, y - shiftRankY).
        /// Destination pixels whose source falls outside the picture are skipped and keep whatever
        /// destination already held. destination is indexed with this picture's Width, Height and
        /// Planes, and its Data is cast to the same element type, so it must match this picture in
        /// size, plane count and bit depth.
        /// </summary>
        private void CopyShifted(SpatialPicture destination, int shiftRankX, int shiftRankY)
        {
            // Each table maps a destination column or row to its source column or row, or to -1
            // when no source exists, so the copy loops do no bounds arithmetic per pixel.
            int[] shiftIndicesX = new int[Width];
            int[] shiftIndicesY = new int[Height];

            for (int nx = 0; nx < Width; nx++)
            {
                // For example, with Width 5 and shiftRankX 2 the table becomes [-1, -1, 0, 1, 2].
                // With shiftRankX -2 it becomes [2, 3, 4, -1, -1].
                int idx = nx - shiftRankX;
                if (idx < 0 || idx >= Width)
                {
                    // -1 marks an out-of-range source, and the copy loops test for it with
                    // continue. A shift whose magnitude is at least the width gives an all -1
                    // table, and nothing is copied.
                    idx = -1;
                }
                shiftIndicesX[nx] = idx;
            }

            for (int ny = 0; ny < Height; ny++)
            {
                int idy = ny - shiftRankY;
                if (idy < 0 || idy >= Height)
                {
                    idy = -1;
                }
                shiftIndicesY[ny] = idy;
            }

            // All four cases do the same copy and differ only in the element type that Data is
            // cast to. Any BitDepth value not listed here falls through the switch without copying
            // anything.
            switch (BitDepth)
            {
                case BitDepth.Bpp8:
                {
                    byte[,,] srcArray = (byte[,,])Data;
                    byte[,,] dstArray = (byte[,,])destination.Data;

                    // The traversal runs against the direction of the shift. With a positive
                    // shift, each destination row reads from a lower row, so walking from the
                    // bottom up reads every source row before it is overwritten. This only matters
                    // when destination.Data is the same array as Data, and it makes the in-place
                    // copy correct in that case.
                    if (shiftRankY <= 0)
                    {
                        for (int ny = 0; ny < Height; ny++)
                        {
                            int idy = shiftIndicesY[ny];
                            if (idy == -1)
                            {
                                continue;
                            }
                            // The same rule applies to columns. A non-positive X shift reads from
                            // columns at or to the right of the one written, so a left-to-right
                            // walk reads before it overwrites.
                            if (shiftRankX <= 0)
                            {
                                for (int nx = 0; nx < Width; nx++)
                                {
                                    int idx = shiftIndicesX[nx];
                                    if (idx == -1)
                                    {
                                        continue;
                                    }
                                    for (int nz = 0; nz < Planes; nz++)
                                    {
                                        dstArray[nz, ny, nx] = srcArray[nz, idy, idx];
                                    }
                                }
                            }
                            else
                            {
                                // A positive X shift reads from columns to the left, so the walk
                                // goes right to left. For example, with shiftRankX 2, column 4
                                // reads column 2 before column 2 is itself overwritten from column
                                // 0.
                                for (int nx = Width - 1; nx >= 0; nx--)
                                {
                                    int idx = shiftIndicesX[nx];
                                    if (idx == -1)
                                    {
                                        continue;
                                    }
                                    for (int nz = 0; nz < Planes; nz++)
                                    {
                                        dstArray[nz, ny, nx] = srcArray[nz, idy, idx];
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // A positive Y shift reads from rows above, so rows are visited from the
                        // last row to the first.
                        for (int ny = Height - 1; ny >= 0; ny--)
                        {
                            int idy = shiftIndicesY[ny];
                            if (idy == -1)
                            {
                                continue;
                            }
                            if (shiftRankX <= 0)
                            {
                                for (int nx = 0; nx < Width; nx++)
                                {
                                    int idx = shiftIndicesX[nx];
                                    if (idx == -1)
                                    {
                                        continue;
                                    }
                                    for (int nz = 0; nz < Planes; nz++)
                                    {
                                        dstArray[nz, ny, nx] = srcArray[nz, idy, idx];
                                    }
                                }
                            }
                            else
                            {
                                for (int nx = Width - 1; nx >= 0; nx--)
                                {
                                    int idx = shiftIndicesX[nx];
                                    if (idx == -1)
                                    {
                                        continue;
                                    }
                                    for (int nz = 0; nz < Planes; nz++)
                                    {
                                        dstArray[nz, ny, nx] = srcArray[nz, idy, idx];
                                    }
                                }
                            }
                        }
                    }
                }
                    break;
                // This case is identical to the 8-bit one, with ushort elements.
                case BitDepth.Bpp16:
                    {
                        ushort[,,] srcArray = (ushort[,,])Data;
                        ushort[,,] dstArray = (ushort[,,])destination.Data;

                        if (shiftRankY <= 0)
                        {
                            for (int ny = 0; ny < Height; ny++)
                            {
                                int idy = shiftIndicesY[ny];
                                if (idy == -1)
                                {
                                    continue;
                                }
                                if (shiftRankX <= 0)
                                {
                                    for (int nx = 0; nx < Width; nx++)
                                    {
                                        int idx = shiftIndicesX[nx];
                                        if (idx == -1)
                                        {
                                            continue;
                                        }
                                        for (int nz = 0; nz < Planes; nz++)
                                        {
                                            dstArray[nz, ny, nx] = srcArray[nz, idy, idx];
                                        }
                                    }
                                }
                                else
                                {
                                    for (int nx = Width - 1; nx >= 0; nx--)
                                    {
                                        int idx = shiftIndicesX[nx];
                                        if (idx == -1)
                                        {
                                            continue;
                                        }
                                        for (int nz = 0; nz < Planes; nz++)
                                        {
                                            dstArray[nz, ny, nx] = srcArray[nz, idy, idx];
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            for (int ny = Height - 1; ny >= 0; ny--)
                            {
                                int idy = shiftIndicesY[ny];
                                if (idy == -1)
                                {
                                    continue;
                                }
                                if (shiftRankX <= 0)
                                {
                                    for (int nx = 0; nx < Width; nx++)
                                    {
                                        int idx = shiftIndicesX[nx];
                                        if (idx == -1)
                                        {
                                            continue;
                                        }
                                        for (int nz = 0; nz < Planes; nz++)
                                        {
                                            dstArray[nz, ny, nx] = srcArray[nz, idy, idx];
                                        }
                                    }
                                }
                                else
                                {
                                    for (int nx = Width - 1; nx >= 0; nx--)
                                    {
                                        int idx = shiftIndicesX[nx];
                                        if (idx == -1)
                                        {
                                            continue;
                                        }
                                        for (int nz = 0; nz < Planes; nz++)
                                        {
                                            dstArray[nz, ny, nx] = srcArray[nz, idy, idx];
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                // This case is identical to the 8-bit one, with float elements.
                case BitDepth.Bpp32:
                    {
                        float[,,] srcArray = (float[,,])Data;
                        float[,,] dstArray = (float[,,])destination.Data;

                        if (shiftRankY <= 0)
                        {
                            for (int ny = 0; ny < Height; ny++)
                            {
                                int idy = shiftIndicesY[ny];
                                if (idy == -1)
                                {
                                    continue;
                                }
                                if (shiftRankX <= 0)
                                {
                                    for (int nx = 0; nx < Width; nx++)
                                    {
                                        int idx = shiftIndicesX[nx];
                                        if (idx == -1)
                                        {
                                            continue;
                                        }
                                        for (int nz = 0; nz < Planes; nz++)
                                        {
                                            dstArray[nz, ny, nx] = srcArray[nz, idy, idx];
                                        }
                                    }
                                }
                                else
                                {
                                    for (int nx = Width - 1; nx >= 0; nx--)
                                    {
                                        int idx = shiftIndicesX[nx];
                                        if (idx == -1)
                                        {
                                            continue;
                                        }
                                        for (int nz = 0; nz < Planes; nz++)
                                        {
                                            dstArray[nz, ny, nx] = srcArray[nz, idy, idx];
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            for (int ny = Height - 1; ny >= 0; ny--)
                            {
                                int idy = shiftIndicesY[ny];
                                if (idy == -1)
                                {
                                    continue;
                                }
                                if (shiftRankX <= 0)
                                {
                                    for (int nx = 0; nx < Width; nx++)
                                    {
                                        int idx = shiftIndicesX[nx];
                                        if (idx == -1)
                                        {
                                            continue;
                                        }
                                        for (int nz = 0; nz < Planes; nz++)
                                        {
                                            dstArray[nz, ny, nx] = srcArray[nz, idy, idx];
                                        }
                                    }
                                }
                                else
                                {
                                    for (int nx = Width - 1; nx >= 0; nx--)
                                    {
                                        int idx = shiftIndicesX[nx];
                                        if (idx == -1)
                                        {
                                            continue;
                                        }
                                        for (int nz = 0; nz < Planes; nz++)
                                        {
                                            dstArray[nz, ny, nx] = srcArray[nz, idy, idx];
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                // This case is identical to the 8-bit one, with double elements.
                case BitDepth.Bpp64:
                    {
                        double[,,] srcArray = (double[,,])Data;
                        double[,,] dstArray = (double[,,])destination.Data;

                        if (shiftRankY <= 0)
                        {
                            for (int ny = 0; ny < Height; ny++)
                            {
                                int idy = shiftIndicesY[ny];
                                if (idy == -1)
                                {
                                    continue;
                                }
                                if (shiftRankX <= 0)
                                {
                                    for (int nx = 0; nx < Width; nx++)
                                    {
                                        int idx = shiftIndicesX[nx];
                                        if (idx == -1)
                                        {
                                            continue;
                                        }
                                        for (int nz = 0; nz < Planes; nz++)
                                        {
                                            dstArray[nz, ny, nx] = srcArray[nz, idy, idx];
                                        }
                                    }
                                }
                                else
                                {
                                    for (int nx = Width - 1; nx >= 0; nx--)
                                    {
                                        int idx = shiftIndicesX[nx];
                                        if (idx == -1)
                                        {
                                            continue;
                                        }
                                        for (int nz = 0; nz < Planes; nz++)
                                        {
                                            dstArray[nz, ny, nx] = srcArray[nz, idy, idx];
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            for (int ny = Height - 1; ny >= 0; ny--)
                            {
                                int idy = shiftIndicesY[ny];
                                if (idy == -1)
                                {
                                    continue;
                                }
                                if (shiftRankX <= 0)
                                {
                                    for (int nx = 0; nx < Width; nx++)
                                    {
                                        int idx = shiftIndicesX[nx];
                                        if (idx == -1)
                                        {
                                            continue;
                                        }
                                        for (int nz = 0; nz < Planes; nz++)
                                        {
                                            dstArray[nz, ny, nx] = srcArray[nz, idy, idx];
                                        }
                                    }
                                }
                                else
                                {
                                    for (int nx = Width - 1; nx >= 0; nx--)
                                    {
                                        int idx = shiftIndicesX[nx];
                                        if (idx == -1)
                                        {
                                            continue;
                                        }
                                        for (int nz = 0; nz < Planes; nz++)
                                        {
                                            dstArray[nz, ny, nx] = srcArray[nz, idy, idx];
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs a shift kernel on the GPU of processingInfo. Both pictures' Data arrays are passed
        /// straight to the kernel, and the kernel writes destination from source. The launch grid
        /// is sized from this picture's Width and Height, not from source or destination.
        /// </summary>
        private void ShiftOnGpu(SpatialPicture destination, SpatialPicture source, int shiftRankX, int shiftRankY, GpuProcessingInfo processingInfo)
        {
            GpuLaunchInfo launchInfo = processingInfo.GetLaunchInfo(Width, Height);

            var devGpu = processingInfo.Device.Gpu;
            // The two shift amounts go to the device as one two-element array in the order [x, y],
            // which the kernels receive as a single argument.
            var devShiftX = devGpu.CopyToDevice(new[] { shiftRankX, shiftRankY });

            switch (BitDepth)
            {
                case BitDepth.Bpp8:
                    // The shift kernels take destination first and source second. This is the
                    // reverse of the transpose kernels, which take source first.
                    devGpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelSpatialPictureShift8, (byte[,,]) destination.Data, (byte[,,]) source.Data, devShiftX);
                    break;
                case BitDepth.Bpp16:
                    devGpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelSpatialPictureShift16, (ushort[,,]) destination.Data, (ushort[,,]) source.Data, devShiftX);
                    break;
                case BitDepth.Bpp32:
                    devGpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelSpatialPictureShift32, (float[,,]) destination.Data, (float[,,]) source.Data, devShiftX);
                    break;
                case BitDepth.Bpp64:
                    // For 64-bit pictures this only calls the double-precision GPU check. No shift
                    // kernel is launched in this case.
                    Checks.CheckGpuDoublePrecision();
                    break;
            }

            // The device buffer holding the shift pair is freed after the switch, on every path
            // except an exception thrown by Launch or by the check.
            devGpu.Free(devShiftX);
        }

        #endregion

        #region Local Functions

        private void PrepareSource(SpatialPicture source)
        {
        }

        /// <summary>
        /// Runs the per-depth transpose kernel, which is passed source's array first and
        /// destination's array second. The launch grid comes from this picture's Width and Height.
        /// </summary>
        private void TransposeOnGpu(SpatialPicture source, SpatialPicture destination, GpuProcessingInfo processingInfo)
        {
            GpuLaunchInfo launchInfo = processingInfo.GetLaunchInfo(Width, Height);
            var devGpu = processingInfo.Device.Gpu;

            switch (BitDepth)
            {
                case BitDepth.Bpp8:
                    devGpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelSpatialPictureTranspose8, (byte[,,]) source.Data, (byte[,,]) destination.Data);
                    break;
                case BitDepth.Bpp16:
                    devGpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelSpatialPictureTranspose16, (ushort[,,]) source.Data, (ushort[,,]) destination.Data);
                    break;
                case BitDepth.Bpp32:
                    devGpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, KernelSpatialPictureTranspose32, (float[,,]) source.Data, (float[,,]) destination.Data);
                    break;
                case BitDepth.Bpp64:
                    // As in ShiftOnGpu, the 64-bit case only calls the double-precision check and
                    // launches no kernel.
                    Checks.CheckGpuDoublePrecision();
                    break;
            }
        }

        #endregion

        #region Transform

        /// <summary>
        /// Uses a mask value of 1 and otherwise behaves exactly like the overload that takes
        /// maskValue.
        /// </summary>
        public SpatialPicture Mask(SpatialPicture pictureMask, bool inPlace = false, ProcessingOptions processingOptions = null)
        {
            return this.Mask(pictureMask, 1, inPlace, processingOptions);
        }

        /// <summary>
        /// Masks over the whole picture. inPlace chooses MaskingMode.InPlace; otherwise
        /// MaskingMode.NoClip is used.
        /// </summary>
        public SpatialPicture Mask(SpatialPicture pictureMask, double maskValue, bool inPlace = false, ProcessingOptions processingOptions = null)
        {
            return this.Mask(pictureMask, maskValue, new IntegerBounds(this.Size), inPlace ? MaskingMode.InPlace : MaskingMode.NoClip, processingOptions);
        }

        #endregion

        #region Pixel Processing

        /// <summary>
        /// Overwrites every sample of an 8-bit picture with the value that processPixel returns for
        /// (plane, y, x). The argument order matches the layout of Data.
        /// </summary>
        public void Process(Func<int, int, int, byte> processPixel, ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(IsDisposed);
            // The delegate's return type is fixed by the overload, so the picture's bit depth must
            // match it. Otherwise the cast of Data below would fail.
            CalneDor.Core.Checks.CheckEqual(BitDepth, BitDepth.Bpp8);
            CalneDor.Core.Checks.CheckNotNull(processPixel);

            // The starting location is saved here so the picture can be moved back to it after the
            // pixels are written in memory.
            var location = Location;
            if (Location != PictureLocation.Memory)
            {
                location = Location;
                // The pixel loop below indexes Data directly as a managed array, so the picture is
                // moved into memory first.
                Relocate(PictureLocation.Memory, processingOptions);
            }

            int width = this.Width, height = this.Height;
            var picture = (byte[,,]) Data;
            // The loops run plane by plane, then row by row, then column by column. The callback
            // therefore sees coordinates in that order and is called Planes × Height × Width
            // times.
            for (int plane = 0; plane < this.Planes; plane++)
            {
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        picture[plane, y, x] = processPixel(plane, y, x);
                    }
                }
            }

            // The picture is relocated back only if it started outside memory. If processPixel
            // throws, this step is not reached and the picture stays in memory.
            if (location != PictureLocation.Memory)
            {
                Relocate(location, processingOptions);
            }
        }

        /// <summary>
        /// This overload is the same as the 8-bit version, for 16-bit pictures returning ushort.
        /// </summary>
        public void Process(Func<int, int, int, ushort> processPixel, ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(IsDisposed);
            CalneDor.Core.Checks.CheckEqual(BitDepth, BitDepth.Bpp16);
            CalneDor.Core.Checks.CheckNotNull(processPixel);

            var location = Location;
            if (Location != PictureLocation.Memory)
            {
                location = Location;
                Relocate(PictureLocation.Memory, processingOptions);
            }

            int width = this.Width, height = this.Height;
            var picture = (ushort[,,]) Data;
            for (int plane = 0; plane < this.Planes; plane++)
            {
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        picture[plane, y, x] = processPixel(plane, y, x);
                    }
                }
            }

            if (location != PictureLocation.Memory)
            {
                Relocate(location, processingOptions);
            }
        }

        /// <summary>
        /// This overload is the same as the 8-bit version, for 32-bit pictures returning float.
        /// </summary>
        public void Process(Func<int, int, int, float> processPixel, ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(IsDisposed);
            CalneDor.Core.Checks.CheckEqual(BitDepth, BitDepth.Bpp32);
            CalneDor.Core.Checks.CheckNotNull(processPixel);

            var location = Location;
            if (Location != PictureLocation.Memory)
            {
                location = Location;
                Relocate(PictureLocation.Memory, processingOptions);
            }

            int width = this.Width, height = this.Height;
            var picture = (float[,,]) Data;
            for (int plane = 0; plane < this.Planes; plane++)
            {
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        picture[plane, y, x] = processPixel(plane, y, x);
                    }
                }
            }

            if (location != PictureLocation.Memory)
            {
                Relocate(location, processingOptions);
            }
        }

        /// <summary>
        /// This overload is the same as the 8-bit version, for 64-bit pictures returning double.
        /// </summary>
        public void Process(Func<int, int, int, double> processPixel, ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(IsDisposed);
            CalneDor.Core.Checks.CheckEqual(BitDepth, BitDepth.Bpp64);
            CalneDor.Core.Checks.CheckNotNull(processPixel);

            var location = Location;
            if (Location != PictureLocation.Memory)
            {
                location = Location;
                Relocate(PictureLocation.Memory, processingOptions);
            }

            int width = this.Width, height = this.Height;
            var picture = (double[,,]) Data;
            for (int plane = 0; plane < this.Planes; plane++)
            {
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        picture[plane, y, x] = processPixel(plane, y, x);
                    }
                }
            }

            if (location != PictureLocation.Memory)
            {
                Relocate(location, processingOptions);
            }
        }

        /// <summary>
        /// Visits every pixel of every plane by passing bounds that cover the whole picture.
        /// </summary>
        public void Process(Action<int, int, int> processPixel, ProcessingOptions processingOptions = null)
        {
            Process(processPixel,  new IntegerBounds(Size), processingOptions);
        }

        /// <summary>
        /// Calls processPixel(plane, y, x) for each pixel inside bounds on each plane. The callback
        /// returns nothing, so any change to the picture must be made by the callback itself while
        /// the picture is in memory. This overload does not check bit depth, so it works for every
        /// depth.
        /// </summary>
        public void Process(Action<int, int, int> processPixel, IntegerBounds bounds, ProcessingOptions processingOptions = null)
        {
            var locSize = this.Size;
            CalneDor.Core.Checks.CheckFalse(IsDisposed);
            CalneDor.Core.Checks.CheckNotNull(processPixel);
            // Zero bounds are rejected, and bounds must lie entirely within the picture. This
            // keeps every coordinate passed to the callback a valid index.
            CalneDor.Core.Checks.CheckFalse(bounds.IsZero);
            CalneDor.Core.Checks.CheckTrue((new IntegerBounds(locSize)).Contains(bounds));

            var location = Location;
            if (Location != PictureLocation.Memory)
            {
                location = Location;
                Relocate(PictureLocation.Memory, processingOptions);
            }

            for (int plane = 0; plane < this.Planes; plane++)
            {
                // Bounds are inclusive on both ends. For example, Left 2 and Right 4 visit columns
                // 2, 3 and 4, and Top equal to Bottom visits a single row.
                for (int y = bounds.Top; y <= bounds.Bottom; y++)
                {
                    for (int x = bounds.Left; x <= bounds.Right; x++)
                    {
                        processPixel(plane, y, x);
                    }
                }
            }

            // The picture is moved back to its original location after all callbacks have run, so
            // changes made in memory are in place before that move.
            if (location != PictureLocation.Memory)
            {
                Relocate(location, processingOptions);
            }
        }

        /// <summary>
        /// Visits every (y, x) position of the whole picture once.
        /// </summary>
        public void Process(Action<int, int> processPixel, ProcessingOptions processingOptions = null)
        {
            Process(processPixel, new IntegerBounds(this.Size), processingOptions);
        }

        /// <summary>
        /// Calls processPixel(y, x) once per position inside the inclusive bounds. There is no
        /// plane loop, so a multi-plane picture still gets a single call per position, and the
        /// callback must handle the planes itself.
        /// </summary>
        public void Process(Action<int, int> processPixel, IntegerBounds bounds, ProcessingOptions processingOptions = null)
        {
            var locSize = this.Size;
            CalneDor.Core.Checks.CheckFalse(IsDisposed);
            CalneDor.Core.Checks.CheckNotNull(processPixel);
            CalneDor.Core.Checks.CheckFalse(bounds.IsZero);
            CalneDor.Core.Checks.CheckTrue((new IntegerBounds(locSize)).Contains(bounds));

            var location = Location;
            if (Location != PictureLocation.Memory)
            {
                location = Location;
                Relocate(PictureLocation.Memory, processingOptions);
            }

            // Rows are outer and columns inner, so calls arrive in row-major order from (Top,
            // Left) to (Bottom, Right).
            for (int y = bounds.Top; y <= bounds.Bottom; y++)
            {
                for (int x = bounds.Left; x <= bounds.Right; x++)
                {
                    processPixel(y, x);
                }
            }

            if (location != PictureLocation.Memory)
            {
                Relocate(location, processingOptions);
            }
        }

        #endregion
    }
}
