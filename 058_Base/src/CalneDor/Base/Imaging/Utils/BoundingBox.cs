/*
 * Finds axis-aligned boxes in a mask picture by testing plane-0 pixels for exact equality with a
 * mask value converted to the picture's bit depth. FindLargest computes the outer bounds of all
 * matching pixels. On the CPU it uses the per-pixel checker from GetValueChecker. On the GPU it
 * runs one kernel per bit depth with one thread per column, and reuses the same kernel on a
 * transposed copy to cover rows. FindLargestInscribed builds a table holding, for each pixel, the
 * largest all-matching square whose top-left corner sits there. It then scans rows and columns for
 * the rectangle that scores highest under a caller-supplied size function, with a criteria
 * function breaking ties. The two cached delegates supply the default size and tie criteria for
 * the shorter overloads.
 */
using System;
using Cudafy;
using Cudafy.Host;
using MathNet.Numerics;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;

namespace CalneDor.Base.Imaging.Utils
{
    /// <summary>
    /// Bounding box search utilities.
    /// </summary>
    public static class BoundingBox
    {
        #region Properties and Fields

        /// <summary>
        /// Value marking a missing edge.
        /// </summary>
        private const int NotFound = -1;

        /// <summary>
        /// Private field. Should not be used!
        /// </summary>
        private static Func<int, int, int> defaultGetSize;

        /// <summary>
        /// Private field. Should not be used!
        /// </summary>
        private static Func<int, int, int, int, double> defaultGetCriteria;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes the <see cref="BoundingBox"/> class.
        /// </summary>
        static BoundingBox()
        {
            // Runs once, before the first use of any member of the class, because it sits in the
            // static constructor.
            CalneDor.Licensing.Checks.CheckLicense(60);
        }
        #endregion

        #region Static methods

        /// <summary>
        /// Find largest bounding box.
        /// </summary>
        /// <param name="mask">Mask.</param>
        /// <param name="maskValue">Mask value to search.</param>
        /// <param name="processingOptions">Processing options.</param>
        /// <returns>Bounding box.</returns>
        public static IntegerBounds FindLargest(SpatialPicture mask, double maskValue = 1, ProcessingOptions processingOptions = null)
        {
            // Check parameters
            Checks.CheckPicture(mask, true);
            CalneDor.Core.Checks.CheckBounds(maskValue, 0D, 1D, false);

            // Initialize fields
            mask.GetProcessingInfo(ref processingOptions, out var gpuInfo);
            // Width and height are captured before the GPU lambda, so both paths and the combine
            // step use the same dimensions.
            var width = mask.Width;
            var height = mask.Height;
            var lastColumn = width - 1;
            var lastRow = height - 1;
            // Per-column top and bottom match rows, and per-row left and right match columns. Both
            // paths fill these, and the combine step below reduces them to one box. A NotFound
            // entry means the GPU saw no match in that column or row, or the CPU saw none in it or
            // in any earlier one.
            var topEdges = new int[width];
            var bottomEdges = new int[width];
            var leftEdges = new int[height];
            var rightEdges = new int[height];
            // Assigned on the CPU path only; the combine step reassigns all four before they are
            // read.
            int left;
            int top;
            int right;
            int bottom;

            // Run and wait
            if (gpuInfo.UseGpu)
            {
                // Process using GPU
                GpuProvider.Launch(processingOptions, gpuInfo, () =>
                {
                    var options = processingOptions.WithoutLock();
                    var gpu = gpuInfo.Device.Gpu;
                    // If the mask is not already on the GPU, a GPU copy is made here. That copy
                    // belongs to this lambda and is disposed at the end, while a mask that was
                    // already on the GPU is left alone.
                    var picture = gpuInfo.GpuInput ? mask : mask.RelocateNew(PictureLocation.Gpu, options);
                    // Sized to the larger dimension so the same two device buffers serve both the
                    // column pass (width entries) and the row pass (height entries).
                    var length = System.Math.Max(width, height);
                    var coordsMin = gpu.Allocate<int>(length);
                    var coordsMax = gpu.Allocate<int>(length);
                    // The mask value is converted to the picture's element type, as in
                    // GetValueChecker, and copied into a one-element device array, because the
                    // kernels read it as maskValue[0]. The same array serves both launches.
                    object maskValueData = null;
                    switch (mask.BitDepth)
                    {
                        case BitDepth.Bpp8:
                            var value8 = Color.GetValue8(maskValue);
                            maskValueData = gpu.CopyToDevice(new[] { value8 });
                            break;

                        case BitDepth.Bpp16:
                            var value16 = Color.GetValue16(maskValue);
                            maskValueData = gpu.CopyToDevice(new[] { value16 });
                            break;

                        case BitDepth.Bpp32:
                            var value32 = Color.GetValue32(maskValue);
                            maskValueData = gpu.CopyToDevice(new[] { value32 });
                            break;

                        case BitDepth.Bpp64:
                            // Doubles are passed without conversion.
                            var value64 = maskValue;
                            maskValueData = gpu.CopyToDevice(new[] { value64 });
                            break;
                    }

                    // Search for mask boundaries in columns
                    var launchInfo = gpuInfo.GetLaunchInfo(width);
                    switch (mask.BitDepth)
                    {
                        case BitDepth.Bpp8:
                            // Each thread writes the first and last matching row of its column to
                            // coordsMin and coordsMax at the column index.
                            gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, (Action<GThread, byte[,,], byte[], int[], int[]>)KernelBoundingBoxFindMinMax8, (byte[,,])picture.Data, (byte[])maskValueData, coordsMin, coordsMax);
                            break;

                        case BitDepth.Bpp16:
                            gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, (Action<GThread, ushort[,,], ushort[], int[], int[]>)KernelBoundingBoxFindMinMax16, (ushort[,,])picture.Data, (ushort[])maskValueData, coordsMin, coordsMax);
                            break;

                        case BitDepth.Bpp32:
                            gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, (Action<GThread, float[,,], float[], int[], int[]>)KernelBoundingBoxFindMinMax32, (float[,,])picture.Data, (float[])maskValueData, coordsMin, coordsMax);
                            break;

                        case BitDepth.Bpp64:
                            Checks.CheckGpuDoublePrecision();
                            break;
                    }

                    // Copy results
                    gpu.CopyFromDevice(coordsMin, 0, topEdges, 0, width);
                    gpu.CopyFromDevice(coordsMax, 0, bottomEdges, 0, width);

                    // Transpose mask
                    var transposed = picture.Transpose(options);

                    // Search for mask boundaries in rows
                    launchInfo = gpuInfo.GetLaunchInfo(height);
                    switch (mask.BitDepth)
                    {
                        case BitDepth.Bpp8:
                            gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, (Action<GThread, byte[,,], byte[], int[], int[]>)KernelBoundingBoxFindMinMax8, (byte[,,])transposed.Data, (byte[])maskValueData, coordsMin, coordsMax);
                            break;

                        case BitDepth.Bpp16:
                            gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, (Action<GThread, ushort[,,], ushort[], int[], int[]>)KernelBoundingBoxFindMinMax16, (ushort[,,])transposed.Data, (ushort[])maskValueData, coordsMin, coordsMax);
                            break;

                        case BitDepth.Bpp32:
                            gpu.Launch(launchInfo.BlocksPerGrid, launchInfo.ThreadsPerBlock, (Action<GThread, float[,,], float[], int[], int[]>)KernelBoundingBoxFindMinMax32, (float[,,])transposed.Data, (float[])maskValueData, coordsMin, coordsMax);
                            break;

                        case BitDepth.Bpp64:
                            Checks.CheckGpuDoublePrecision();
                            break;
                    }

                    // Copy results
                    gpu.CopyFromDevice(coordsMin, 0, leftEdges, 0, height);
                    gpu.CopyFromDevice(coordsMax, 0, rightEdges, 0, height);
                    // Device memory is released only after both passes have been copied back to
                    // host arrays.
                    gpu.Free(maskValueData);
                    gpu.Free(coordsMin);
                    gpu.Free(coordsMax);

                    // Unlock transposed mask
                    transposed.Dispose(options);

                    // Unlock relocated mask
                    if (!gpuInfo.GpuInput)
                    {
                        picture.Dispose(options);
                    }
                });
            }
            else
            {
                // Get mask checker
                var checker = GetValueChecker(mask, maskValue);

                // Loop columns, search for limits
                int column;
                // Row and column are declared outside the loops so that the position where a loop
                // breaks carries into the loop that follows.
                int row;
                // Top and bottom start as NotFound once, before any column is visited. The loop
                // keeps testing columns until one holds a match, then breaks.
                top = NotFound;
                bottom = NotFound;
                for (column = 0; column < width; column++)
                {
                    for (row = 0; row < height; row++)
                    {
                        if (!checker(row, column))
                        {
                            continue;
                        }

                        top = row;
                        break;
                    }

                    // Columns before the first matching one get NotFound so the combine step
                    // ignores them.
                    if (top == NotFound)
                    {
                        topEdges[column] = NotFound;
                        bottomEdges[column] = NotFound;
                        continue;
                    }

                    // The upward scan stops above top, because top already holds a match. If
                    // nothing below it matches, bottom stays NotFound and is set to top, since top
                    // is the only match in that column.
                    for (row = lastRow; row > top; row--)
                    {
                        if (!checker(row, column))
                        {
                            continue;
                        }

                        bottom = row;
                        break;
                    }

                    if (bottom == NotFound)
                    {
                        bottom = top;
                    }

                    topEdges[column] = top;
                    bottomEdges[column] = bottom;
                    // Leaves the loop with column at the first matching column, so the next loop
                    // resumes just after it. If no column matches, column ends at width and the
                    // next loop does not run.
                    break;
                }

                // Each later column only searches rows above the current top and below the current
                // bottom, since rows in between cannot widen the box. The stored edges are
                // therefore running extremes. Example on a 3x3 mask matching at (row 1, column 0)
                // and (row 2, column 2): column 0 gives top 1 and bottom 1, column 1 keeps them,
                // and column 2 finds row 2 below bottom, giving top 1 and bottom 2.
                for (column++; column < width; column++)
                {
                    // Scanning from row 0 makes the first hit the smallest row above top.
                    for (row = 0; row < top; row++)
                    {
                        if (!checker(row, column))
                        {
                            continue;
                        }

                        top = row;
                        break;
                    }

                    // Scanning from the last row makes the first hit the largest row below bottom.
                    for (row = lastRow; row > bottom; row--)
                    {
                        if (!checker(row, column))
                        {
                            continue;
                        }

                        bottom = row;
                        break;
                    }

                    topEdges[column] = top;
                    bottomEdges[column] = bottom;
                }

                // Loop rows, search for limits
                left = NotFound;
                right = NotFound;
                for (row = 0; row < height; row++)
                {
                    for (column = 0; column < width; column++)
                    {
                        if (!checker(row, column))
                        {
                            continue;
                        }

                        left = column;
                        break;
                    }

                    if (left == NotFound)
                    {
                        leftEdges[row] = NotFound;
                        rightEdges[row] = NotFound;
                        continue;
                    }

                    for (column = lastColumn; column > left; column--)
                    {
                        if (!checker(row, column))
                        {
                            continue;
                        }

                        right = column;
                        break;
                    }

                    if (right == NotFound)
                    {
                        right = left;
                    }

                    leftEdges[row] = left;
                    rightEdges[row] = right;
                    break;
                }

                // Later rows only look left of the current left and right of the current right.
                for (row++; row < height; row++)
                {
                    for (column = 0; column < left; column++)
                    {
                        if (!checker(row, column))
                        {
                            continue;
                        }

                        left = column;
                        break;
                    }

                    for (column = lastColumn; column > right; column--)
                    {
                        if (!checker(row, column))
                        {
                            continue;
                        }

                        right = column;
                        break;
                    }

                    leftEdges[row] = left;
                    rightEdges[row] = right;
                }
            }

            // Combine edges
            left = top = int.MaxValue;
            right = bottom = int.MinValue;
            int edge;
            for (var index = 0; index < width; index++)
            {
                edge = topEdges[index];
                if (edge != NotFound && edge < top)
                {
                    top = edge;
                }

                edge = bottomEdges[index];
                if (edge != NotFound && edge > bottom)
                {
                    bottom = edge;
                }
            }

            for (var index = 0; index < height; index++)
            {
                edge = leftEdges[index];
                if (edge != NotFound && edge < left)
                {
                    left = edge;
                }

                edge = rightEdges[index];
                if (edge != NotFound && edge > right)
                {
                    right = edge;
                }
            }

            // Check for empty mask
            if (left > right || top > bottom)
            {
                // With no matching pixel every entry is NotFound and the start values survive, so
                // left > right and an empty mask yields IntegerBounds.Zero.
                return IntegerBounds.Zero;
            }

            // Return bounds
            return new IntegerBounds(left, top, right, bottom);
        }

        /// <summary>
        /// Find largest inscribed square in a given binary image.
        /// </summary>
        /// <param name="mask">Mask picture where to search.</param>
        /// <param name="maskValue">Value to search.</param>
        /// <returns>Bounding box.</returns>
        public static IntegerBounds FindLargestInscribed(SpatialPicture mask, double maskValue = 1)
        {
            // Uses area as the size to maximise. The delegate is created on first use and kept in
            // the static field for later calls.
            return FindLargestInscribed(mask, defaultGetSize ?? (defaultGetSize = Multiply), maskValue);
        }

        /// <summary>
        /// Find largest inscribed square in a given binary image.
        /// </summary>
        /// <param name="mask">Mask picture where to search.</param>
        /// <param name="getSize">Get bounding box size.</param>
        /// <param name="maskValue">Value to search.</param>
        /// <returns>Bounding box.</returns>
        public static IntegerBounds FindLargestInscribed(SpatialPicture mask, Func<int, int, int> getSize, double maskValue = 1)
        {
            // The zero criteria never exceeds the zero best criteria, so among equally sized boxes
            // the first one found wins.
            return FindLargestInscribed(mask, getSize, defaultGetCriteria ?? (defaultGetCriteria = GetZeroCriteria), maskValue);
        }

        /// <summary>
        /// Find largest inscribed square in a given binary image.
        /// </summary>
        /// <param name="mask">Mask picture where to search.</param>
        /// <param name="getSize">Get bounding box size.</param>
        /// <param name="getCriteria">Get criteria for equal bounding boxes.</param>
        /// <param name="maskValue">Value to search.</param>
        /// <returns>Bounding box.</returns>
        public static IntegerBounds FindLargestInscribed(SpatialPicture mask, Func<int, int, int> getSize, Func<int, int, int, int, double> getCriteria, double maskValue = 1)
        {
            // Check parameters
            Checks.CheckPicture(mask, true);
            CalneDor.Core.Checks.CheckNotNull(getSize);
            CalneDor.Core.Checks.CheckNotNull(getCriteria);

            // Initialize fields
            var width = mask.Width;
            var height = mask.Height;
            // Exact equality against plane 0, as in FindLargest's CPU path.
            var checker = GetValueChecker(mask, maskValue);
            // Each cell will hold the side of the largest all-matching square whose top-left
            // corner is at that pixel, and 0 for a non-matching pixel.
            var squares = new int[height, width];

            // Fill last row and column
            int row;
            int column;
            // The last row and last column have no neighbours below or to the right, so a matching
            // pixel there can only start a 1x1 square.
            row = height - 1;
            for (column = 0; column < width; column++)
            {
                if (checker(row, column))
                {
                    // Mark as square
                    squares[row, column] = 1;
                }
            }

            column = width - 1;
            for (row = 0; row < height; row++)
            {
                if (checker(row, column))
                {
                    // Mark as square
                    squares[row, column] = 1;
                }
            }

            // Fill inner values
            int right;
            int below;
            int diagonal;
            // Filled from bottom-right to top-left so that the right, below and diagonal
            // neighbours are final before they are read.
            for (row = height - 2; row >= 0; row--)
            {
                for (column = width - 2; column >= 0; column--)
                {
                    if (!checker(row, column))
                    {
                        continue;
                    }

                    right = squares[row, column + 1];
                    below = squares[row + 1, column];
                    diagonal = squares[row + 1, column + 1];
                    // A square of side k+1 starting here needs squares of side k at all three
                    // neighbours, so the side is one more than their minimum. Example on an
                    // all-matching 2x2 mask: the last row and column hold 1, and the top-left cell
                    // gets min(1, 1, 1) + 1 = 2.
                    squares[row, column] = System.Math.Min(System.Math.Min(right, below), diagonal) + 1;
                }
            }

            // Precalculate max bounding box size
            var sizes = new int[height, width];
            int square;
            // maxSquare, the largest side in the table, bounds the heights and widths the scans
            // track. It stays 0 for a mask with no match.
            var maxSquare = 0;
            for (row = 0; row < height; row++)
            {
                for (column = 0; column < width; column++)
                {
                    square = squares[row, column];
                    sizes[row, column] = getSize(square, square);
                    if (square > maxSquare)
                    {
                        maxSquare = square;
                    }
                }
            }

            // Loop rows and search for largest possibility
            var widths = new int[maxSquare + 1];
            // Best candidate so far. If no pixel matches, these stay 0 and the result is a 0x0 box
            // at (0, 0).
            var bestSize = 0;
            var bestCriteria = 0D;
            var bestX = 0;
            var bestY = 0;
            var bestWidth = 0;
            var bestHeight = 0;
            int size;
            double criteria;
            int boxWidth;
            int boxHeight;
            int index;
            for (row = 0; row < height; row++)
            {
                // Runs never cross rows, so every count restarts for each row.
                for (index = 0; index <= maxSquare; index++)
                {
                    widths[index] = 0;
                }

                // Right to left, so each column extends the runs counted for the columns to its
                // right.
                for (column = width - 1; column >= 0; column--)
                {
                    square = squares[row, column];
                    if (square > 0)
                    {
                        size = sizes[row, column];
                        // The row pass only tries heights up to square. A rectangle taller than
                        // that at this corner cannot also be wider than square, or it would hold a
                        // larger square, so the column pass covers it.
                        for (boxHeight = square; boxHeight > 0; boxHeight--)
                        {
                            boxWidth = widths[boxHeight];
                            // The max with square covers columns to the right whose own square is
                            // below h but which lie inside this square. Example: a 3-wide, 2-high
                            // block alone in the mask has squares 2, 2, 1 in its top row. Scanning
                            // right to left, widths[1] becomes 1, then widths[2] becomes max(0 +
                            // 1, 2) = 2, then at the first column max(2 + 1, 2) = 3, giving the
                            // 3x2 box.
                            boxWidth = System.Math.Max(boxWidth + 1, square);
                            widths[boxHeight] = boxWidth;
                            size = getSize(boxWidth, boxHeight);
                            // Boxes smaller than the best are skipped before getCriteria is
                            // called.
                            if (size < bestSize)
                            {
                                continue;
                            }

                            criteria = getCriteria(column, row, boxWidth, boxHeight);
                            // Reaching here means size >= bestSize, so this skips only an equal
                            // size whose criteria is not strictly greater. Ties keep the earlier
                            // box, a NaN criteria never wins a tie, and a size-0, criteria-0
                            // candidate never replaces the start values.
                            if (size <= bestSize && !(criteria > bestCriteria))
                            {
                                continue;
                            }

                            bestSize = size;
                            bestCriteria = criteria;
                            bestX = column;
                            bestY = row;
                            bestWidth = boxWidth;
                            bestHeight = boxHeight;
                        }

                        // Stores the size for the last height tried, height 1.
                        sizes[row, column] = size;
                    }

                    // Heights above this column's square cannot run through it, so their counts
                    // restart. When square is 0, every count restarts.
                    for (index = square + 1; index <= maxSquare; index++)
                    {
                        widths[index] = 0;
                    }
                }
            }

            // Loop columns and search for largest possibility
            var heights = new int[maxSquare + 1];
            for (column = 0; column < width; column++)
            {
                for (index = 0; index <= maxSquare; index++)
                {
                    heights[index] = 0;
                }

                // Bottom to top, so each row extends the runs counted below it. A box here
                // replaces the row pass result only when it scores strictly higher or wins on
                // criteria.
                for (row = height - 1; row >= 0; row--)
                {
                    square = squares[row, column];
                    if (square > 0)
                    {
                        size = sizes[row, column];
                        for (boxWidth = square; boxWidth > 0; boxWidth--)
                        {
                            boxHeight = heights[boxWidth];
                            boxHeight = System.Math.Max(boxHeight + 1, square);
                            heights[boxWidth] = boxHeight;
                            size = getSize(boxWidth, boxHeight);
                            if (size < bestSize)
                            {
                                continue;
                            }

                            criteria = getCriteria(column, row, boxWidth, boxHeight);
                            if (size <= bestSize && !(criteria > bestCriteria))
                            {
                                continue;
                            }

                            bestSize = size;
                            bestCriteria = criteria;
                            bestX = column;
                            bestY = row;
                            bestWidth = boxWidth;
                            bestHeight = boxHeight;
                        }

                        sizes[row, column] = size;
                    }

                    for (index = square + 1; index <= maxSquare; index++)
                    {
                        heights[index] = 0;
                    }
                }
            }

            // Return bounds
            return new IntegerBounds(new IntegerPoint(bestX, bestY), new IntegerSize(bestWidth, bestHeight));
        }

        /// <summary>
        /// Returns a checker telling whether a mask pixel has the given value.
        /// </summary>
        /// <param name="picture">Mask picture.</param>
        /// <param name="maskValue">Value to search.</param>
        /// <returns>Checker taking row and column.</returns>
        private static Func<int, int, bool> GetValueChecker(SpatialPicture picture, double maskValue)
        {
            // Returns a closure over the picture's data array and the converted value, so each
            // call is one array read and an exact comparison on plane 0. A float pixel that
            // differs from the converted value by any amount does not match.
            switch (picture.BitDepth)
            {
                case BitDepth.Bpp8:
                    var value8 = Color.GetValue8(maskValue);
                    var data8 = (byte[,,])picture.Data;
                    return (row, column) => data8[0, row, column] == value8;

                case BitDepth.Bpp16:
                    var value16 = Color.GetValue16(maskValue);
                    var data16 = (ushort[,,])picture.Data;
                    return (row, column) => data16[0, row, column] == value16;

                case BitDepth.Bpp32:
                    var value32 = Color.GetValue32(maskValue);
                    var data32 = (float[,,])picture.Data;
                    return (row, column) => data32[0, row, column] == value32;

                case BitDepth.Bpp64:
                    var data64 = (double[,,])picture.Data;
                    // The double value is compared as given.
                    return (row, column) => data64[0, row, column] == maskValue;

                default:
                    // Any other bit depth throws.
                    throw new ApplicationException(string.Format(Strings.Error_ColorModelNotSupported, picture.BitDepth));
            }
        }
        #endregion

        #region GPU kernels

        /// <summary>
        /// Search for minimal and maximal bounding box values in an 8-bit image.
        /// </summary>
        /// <param name="thread">Thread.</param>
        /// <param name="dataMask">Mask data.</param>
        /// <param name="maskValue">Mask value to seach for.</param>
        /// <param name="coordsMin">Coordinates of minimum location data. </param>
        /// <param name="coordsMax">Coordinates of maximum location data.</param>
        [Cudafy]
        public static void KernelBoundingBoxFindMinMax8(GThread thread, byte[,,] dataMask, byte[] maskValue, int[] coordsMin, int[] coordsMax)
        {
            // Global thread index; each thread handles the column with this index.
            var index = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;

            // Check for normal exit
            if (index >= dataMask.GetLength(2))
            {
                // Extra threads past the last column exit without writing.
                return;
            }

            // Calculate size
            var length = dataMask.GetLength(1);

            // Calculate target value
            var value = maskValue[0];

            // Search from the start
            int rowEnd;
            int row;
            // -1 means no match yet. The host side treats it as NotFound.
            var firstRow = -1;
            for (row = 0; row < length; ++row)
            {
                if (dataMask[0, row, index] != value)
                {
                    continue;
                }

                firstRow = row;
                break;
            }

            if (firstRow == -1)
            {
                // Erase and break
                coordsMin[index] = -1;
                // Both entries are -1 so the combine step skips this column.
                coordsMax[index] = -1;
                return;
            }

            // Remember it
            coordsMin[index] = firstRow;

            // Search from the end
            rowEnd = length - 1;
            // Stops above firstRow. If no later row matches, the column's only match is firstRow,
            // which is stored below as its maximum too.
            for (; rowEnd > firstRow; rowEnd--)
            {
                if (dataMask[0, rowEnd, index] != value)
                {
                    continue;
                }

                // The first hit from the bottom is the last matching row.
                coordsMax[index] = rowEnd;
                return;
            }

            // Remember it
            coordsMax[index] = firstRow;
        }

        /// <summary>
        /// Search for minimal and maximal bounding box values in a 16-bit image.
        /// </summary>
        /// <param name="thread">Thread.</param>
        /// <param name="dataMask">Mask data.</param>
        /// <param name="maskValue">Mask value to seach for.</param>
        /// <param name="coordsMin">Coordinates of minimum location data. </param>
        /// <param name="coordsMax">Coordinates of maximum location data.</param>
        [Cudafy]
        public static void KernelBoundingBoxFindMinMax16(GThread thread, ushort[,,] dataMask, ushort[] maskValue, int[] coordsMin, int[] coordsMax)
        {
            // Same per-column search as the 8-bit kernel, on ushort data.
            var index = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;

            // Check for normal exit
            if (index >= dataMask.GetLength(2))
            {
                return;
            }

            // Calculate size
            var length = dataMask.GetLength(1);

            // Calculate target value
            var value = maskValue[0];

            // Search from the start
            int rowEnd;
            int row;
            var firstRow = -1;
            for (row = 0; row < length; ++row)
            {
                if (dataMask[0, row, index] != value)
                {
                    continue;
                }

                firstRow = row;
                break;
            }

            if (firstRow == -1)
            {
                // Erase and break
                coordsMin[index] = -1;
                // Both -1 so the host skips this column.
                coordsMax[index] = -1;
                return;
            }

            // Remember it
            coordsMin[index] = firstRow;

            // Search from the end
            rowEnd = length - 1;
            for (; rowEnd > firstRow; rowEnd--)
            {
                if (dataMask[0, rowEnd, index] != value)
                {
                    continue;
                }

                coordsMax[index] = rowEnd;
                return;
            }

            // Remember it
            coordsMax[index] = firstRow;
        }

        /// <summary>
        /// Search for minimal and maximal bounding box values in an 32-bit image.
        /// </summary>
        /// <param name="thread">Thread.</param>
        /// <param name="dataMask">Mask data.</param>
        /// <param name="maskValue">Mask value to seach for.</param>
        /// <param name="coordsMin">Coordinates of minimum location data. </param>
        /// <param name="coordsMax">Coordinates of maximum location data.</param>
        [Cudafy]
        public static void KernelBoundingBoxFindMinMax32(GThread thread, float[,,] dataMask, float[] maskValue, int[] coordsMin, int[] coordsMax)
        {
            // Same per-column search on float data. The comparison is exact, so only pixels equal
            // to the converted value match.
            var index = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;

            // Check for normal exit
            if (index >= dataMask.GetLength(2))
            {
                return;
            }

            // Calculate size
            var length = dataMask.GetLength(1);

            // Calculate target value
            var value = maskValue[0];

            // Search from the start
            int rowEnd;
            int row;
            var firstRow = -1;
            for (row = 0; row < length; ++row)
            {
                if (dataMask[0, row, index] != value)
                {
                    continue;
                }

                firstRow = row;
                break;
            }

            if (firstRow == -1)
            {
                // Erase and break
                coordsMin[index] = -1;
                coordsMax[index] = -1;
                return;
            }

            // Remember it
            coordsMin[index] = firstRow;

            // Search from the end
            rowEnd = length - 1;
            for (; rowEnd > firstRow; rowEnd--)
            {
                if (dataMask[0, rowEnd, index] != value)
                {
                    continue;
                }

                coordsMax[index] = rowEnd;
                return;
            }

            // Remember it
            coordsMax[index] = firstRow;
        }

        /// <summary>
        /// Returns result of product of two values.
        /// </summary>
        /// <param name="value1">Value 1.</param>
        /// <param name="value2">Value 2.</param>
        /// <returns>Product.</returns>
        private static int Multiply(int value1, int value2)
        {
            // Default size: the area. A 3x2 box scores 6, so FindLargestInscribed favours the box
            // covering the most pixels, whatever its shape.
            return value1 * value2;
        }

        /// <summary>
        /// Criteria calculation helper.
        /// </summary>
        /// <param name="x">X-coordinate.</param>
        /// <param name="y">Y-coordinate.</param>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        /// <returns>Criteria value.</returns>
        private static double GetZeroCriteria(int x, int y, int width, int height)
        {
            // Every box gets the same value, so a tie on size never lets a later box replace the
            // current best.
            return 0;
        }
        #endregion
    }
}
