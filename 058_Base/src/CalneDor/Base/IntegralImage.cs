/*
 * Builds a summed-area table over the single plane of an integer picture and answers rectangle-sum
 * queries from it in constant time. FromPicture unwraps a gradient or spatial picture and hands
 * its data to FromPictureData. FromPictureData fills integralData so that each cell holds the sum
 * of all pixels above and to the left of it, inclusive; with squared set, it holds the sum of
 * their squares instead. BoxIntegral reads four corners of that table, and HaarX and HaarY each
 * subtract two adjacent boxes to get a horizontal or vertical difference. A fill must come before
 * any query, because the table starts as all zeros.
 */
using System;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;
using CalneDor.Core;

namespace CalneDor.Base
{
    public sealed class IntegralImage
    {
        private readonly int height;

        /// <summary>
        /// Indexed [row, column]; cell (r, c) holds the total over rows 0..r and columns 0..c. A
        /// long is needed because a single 16-bit value squared, 65535 × 65535, is already above
        /// int.MaxValue.
        /// </summary>
        private readonly long[,] integralData;

        private readonly int width;

        public int Height
        {
            get
            {
                return this.height;
            }
        }

        public int Width
        {
            get
            {
                return this.width;
            }
        }

        public IntegerSize Size
        {
            get
            {
                return new IntegerSize(this.Width, this.Height);
            }
        }

        /// <summary>
        /// Runs the licensing check once, before the type is first used.
        /// </summary>
        static IntegralImage()
        {
            CalneDor.Licensing.Checks.CheckLicense(60);
        }

        public IntegralImage(IntegerSize size)
            : this(size.Width, size.Height)
        {
        }

        /// <summary>
        /// Allocates a zero-filled table without reading any picture, so queries return 0 until
        /// FromPicture or FromPictureData runs.
        /// </summary>
        public IntegralImage(int width, int height)
        {
            this.integralData = new long[height, width];
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Only gradient and spatial pictures are accepted; any other domain raises
        /// ApplicationException before the table is touched.
        /// </summary>
        public void FromPicture(Picture picture, bool squared = false)
        {
            Checks.CheckPicture(picture, true);
            switch (picture.Domain)
            {
                case PictureDomain.Gradient:
                    this.FromPictureData(((GradientPicture)picture).PictureData, squared);
                    break;
                case PictureDomain.Spatial:
                    this.FromPictureData(((SpatialPicture)picture).PictureData, squared);
                    break;
                default:
                    throw new ApplicationException(string.Format("Invalid argument value: {0}.", picture.Domain));
            }
        }

        public void FromPictureData(PictureData pictureData, bool squared = false)
        {
            // Requires in-memory, single-plane, integer data at least as large as the table; a
            // larger picture is read only over its top-left width × height region.
            CalneDor.Core.Checks.CheckNotNull(pictureData);
            CalneDor.Core.Checks.CheckEqual(pictureData.Location, PictureLocation.Memory);
            CalneDor.Core.Checks.CheckEqual(pictureData.Planes, 1);
            CalneDor.Core.Checks.CheckFalse(Color.IsFloatingBitDepth(pictureData.BitDepth));
            CalneDor.Core.Checks.CheckTrue(pictureData.Width >= this.width && pictureData.Height >= this.height);
            // Running sum of the current row, reset at the start of each row after the first.
            long sum = 0;
            if (squared)
            {
                // As the casts below show, signed 8-bit data is stored as short and signed 16-bit
                // data as int; the plane index is always 0 because only one plane is allowed.
                switch (pictureData.BitDepth)
                {
                    case BitDepth.Bpp8:
                        if (pictureData.IsSigned)
                        {
                            var data8s = (short[,,])pictureData.Data;
                            // The first row has nothing above it, so each cell is just the running
                            // row sum.
                            for (int column = 0; column < this.width; column++)
                            {
                                short value = data8s[0, 0, column];
                                // short × short is computed in int, and even the largest square,
                                // (-32768)², which is 2^30, fits.
                                sum += value * value;
                                this.integralData[0, column] = sum;
                            }

                            for (int row = 1; row < this.height; row++)
                            {
                                sum = 0;
                                for (int column = 0; column < this.width; column++)
                                {
                                    short value = data8s[0, row, column];
                                    sum += value * value;
                                    // Each cell adds the row-prefix sum to the cell directly
                                    // above. For example, row values 1, 2 under a row of totals 3,
                                    // 7 give 1 + 3 = 4 and then 3 + 7 = 10.
                                    this.integralData[row, column] = sum + this.integralData[row - 1, column];
                                }
                            }
                        }
                        else
                        {
                            var data8u = (byte[,,])pictureData.Data;
                            for (int column = 0; column < this.width; column++)
                            {
                                byte value = data8u[0, 0, column];
                                sum += value * value;
                                this.integralData[0, column] = sum;
                            }

                            for (int row = 1; row < this.height; row++)
                            {
                                sum = 0;
                                for (int column = 0; column < this.width; column++)
                                {
                                    byte value = data8u[0, row, column];
                                    sum += value * value;
                                    this.integralData[row, column] = sum + this.integralData[row - 1, column];
                                }
                            }
                        }

                        break;

                    case BitDepth.Bpp16:
                        if (pictureData.IsSigned)
                        {
                            var data16s = (int[,,])pictureData.Data;
                            for (int column = 0; column < this.width; column++)
                            {
                                int value = data16s[0, 0, column];
                                // The long cast must come before the multiply, because a 16-bit
                                // square can exceed int and int × int would overflow before
                                // widening.
                                sum += (long)value * value;
                                this.integralData[0, column] = sum;
                            }

                            for (int row = 1; row < this.height; row++)
                            {
                                sum = 0;
                                for (int column = 0; column < this.width; column++)
                                {
                                    int value = data16s[0, row, column];
                                    sum += (long)value * value;
                                    this.integralData[row, column] = sum + this.integralData[row - 1, column];
                                }
                            }
                        }
                        else
                        {
                            var data16u = (ushort[,,])pictureData.Data;
                            for (int column = 0; column < this.width; column++)
                            {
                                ushort value = data16u[0, 0, column];
                                sum += (long)value * value;
                                this.integralData[0, column] = sum;
                            }

                            for (int row = 1; row < this.height; row++)
                            {
                                sum = 0;
                                for (int column = 0; column < this.width; column++)
                                {
                                    ushort value = data16u[0, row, column];
                                    sum += (long)value * value;
                                    this.integralData[row, column] = sum + this.integralData[row - 1, column];
                                }
                            }
                        }

                        break;
                    // Any other integer depth leaves the table as it was, without raising an
                    // error.
                    default:
                        return;
                }
            }
            else
            {
                // Same layout as the squared branch, but it adds raw values, which the long
                // running sum takes without any cast.
                switch (pictureData.BitDepth)
                {
                    case BitDepth.Bpp8:
                        if (pictureData.IsSigned)
                        {
                            var data8s = (short[,,])pictureData.Data;
                            for (int column = 0; column < this.width; column++)
                            {
                                sum += data8s[0, 0, column];
                                this.integralData[0, column] = sum;
                            }

                            for (int row = 1; row < this.height; row++)
                            {
                                sum = 0;
                                for (int column = 0; column < this.width; column++)
                                {
                                    sum += data8s[0, row, column];
                                    this.integralData[row, column] = sum + this.integralData[row - 1, column];
                                }
                            }
                        }
                        else
                        {
                            var data8u = (byte[,,])pictureData.Data;
                            for (int column = 0; column < this.width; column++)
                            {
                                sum += data8u[0, 0, column];
                                this.integralData[0, column] = sum;
                            }

                            for (int row = 1; row < this.height; row++)
                            {
                                sum = 0;
                                for (int column = 0; column < this.width; column++)
                                {
                                    sum += data8u[0, row, column];
                                    this.integralData[row, column] = sum + this.integralData[row - 1, column];
                                }
                            }
                        }

                        break;

                    case BitDepth.Bpp16:
                        if (pictureData.IsSigned)
                        {
                            var data16s = (int[,,])pictureData.Data;
                            for (int column = 0; column < this.width; column++)
                            {
                                sum += data16s[0, 0, column];
                                this.integralData[0, column] = sum;
                            }

                            for (int row = 1; row < this.height; row++)
                            {
                                sum = 0;
                                for (int column = 0; column < this.width; column++)
                                {
                                    sum += data16s[0, row, column];
                                    this.integralData[row, column] = sum + this.integralData[row - 1, column];
                                }
                            }
                        }
                        else
                        {
                            var data16u = (ushort[,,])pictureData.Data;
                            for (int column = 0; column < this.width; column++)
                            {
                                sum += data16u[0, 0, column];
                                this.integralData[0, column] = sum;
                            }

                            for (int row = 1; row < this.height; row++)
                            {
                                sum = 0;
                                for (int column = 0; column < this.width; column++)
                                {
                                    sum += data16u[0, row, column];
                                    this.integralData[row, column] = sum + this.integralData[row - 1, column];
                                }
                            }
                        }

                        break;
                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// Maps the bounds to top row, left column, height and width.
        /// </summary>
        public long BoxIntegral(IntegerBounds bounds)
        {
            return this.BoxIntegral(bounds.Top, bounds.Left, bounds.Height, bounds.Width);
        }

        /// <summary>
        /// Sums the pixels in rows row..row + rows - 1 and columns col..col + columns - 1 by
        /// inclusion-exclusion on four table corners. Ends past the image are clamped to it, and a
        /// corner at index -1 or below counts as 0. Example on a 10 × 10 table: (2, 3, 4, 5) gives
        /// row0 = 1, col0 = 2, row1 = 5, col1 = 7, so the result is I[5,7] - I[1,7] - I[5,2] +
        /// I[1,2].
        /// </summary>
        public long BoxIntegral(int row, int col, int rows, int columns)
        {
            int row0 = System.Math.Min(row, this.height) - 1;
            int col0 = System.Math.Min(col, this.width) - 1;
            int row1 = System.Math.Min(row + rows, this.height) - 1;
            int col1 = System.Math.Min(col + columns, this.width) - 1;
            long lt = (row0 >= 0 && col0 >= 0) ? this.integralData[row0, col0] : 0;
            long rt = (row0 >= 0 && col1 >= 0) ? this.integralData[row0, col1] : 0;
            long lb = (row1 >= 0 && col0 >= 0) ? this.integralData[row1, col0] : 0;
            long rb = (row1 >= 0 && col1 >= 0) ? this.integralData[row1, col1] : 0;
            // A negative total is returned as 0.
            return System.Math.Max(lt - rt - lb + rb, 0);
        }

        /// <summary>
        /// Right-minus-left response over size rows centred on row. With size 8, the right box
        /// covers columns column..column+3 and the left box columns column-4..column-1, both over
        /// rows row-4..row+3. An odd size rounds each half down, so size 5 gives two columns per
        /// side.
        /// </summary>
        public long HaarX(int row, int column, int size)
        {
            return this.BoxIntegral(row - (size >> 1), column, size, size >> 1) - this.BoxIntegral(row - (size >> 1), column - (size >> 1), size, size >> 1);
        }

        /// <summary>
        /// Bottom-minus-top counterpart: with size 8, the lower box covers rows row..row+3 and the
        /// upper box rows row-4..row-1, both over columns column-4..column+3.
        /// </summary>
        public long HaarY(int row, int column, int size)
        {
            return this.BoxIntegral(row, column - (size >> 1), size >> 1, size) - this.BoxIntegral(row - (size >> 1), column - (size >> 1), size >> 1, size);
        }
    }
}
