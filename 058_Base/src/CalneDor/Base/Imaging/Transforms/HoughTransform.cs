using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Math;
using CalneDor.Base.Math.Geometry;
using CalneDor.Base.Pictures;
using CalneDor.Core.Collections;

namespace CalneDor.Base.Imaging.Transforms
{
    /// <summary>
    /// Implements the Hough transform for detecting lines in pictures.
    /// </summary>
    public sealed class HoughTransform : IDisposable
    {
        // Private constants of the class
        private const double TwoPi = System.Math.PI * 2;
        /// <summary>
        /// Default upper bound on the number of peaks FindLocalPeaks returns.
        /// </summary>
        private const int DefaultMaximumPeaks = 100;
        /// <summary>
        /// Default minimum separation, in distance units, between two peaks kept from the same
        /// angle column.
        /// </summary>
        private const int MinimumPeakDistance = 10;
        private const double DefaultSamplingFactor = 1.0;

        private readonly double angleResolution; // step between buckets of the angle dimension
        private readonly double distanceResolution; // step between buckets of the normal distance dimension
        private readonly double[] cosLookup; // lookup table for the cosine function
        private readonly double[] sinLookup; // lookup table for the sine function
        /// <summary>
        /// The accumulator is indexed as [0, distance index, angle index]: its width is the angle
        /// count and its height the distance count.
        /// </summary>
        private readonly SpatialPicture pictureHough; // picture of intensity values given by the Hough transform, this is the transform's accumulator
        /// <summary>
        /// The setter changes only this count; the lookup tables, the resolutions and the
        /// accumulator keep the size set by the constructor.
        /// </summary>
        private int angleQuantization; // current number of buckets for the angle dimension
        private int distanceQuantization; // current number of buckets for the distance dimension

        /// <summary>
        /// Gets or sets the number of levels for quantizing the angle dimension.
        /// </summary>
        /// <value>
        /// A 32-bit signed integer value that represents the number of levels for quantizing the angle dimension.
        /// </value>
        public int AngleQuantization
        {
            get
            {
                return this.angleQuantization;
            }
            set
            {
                // Checks for argument validity
                Core.Checks.CheckTrue(value > 0 && value <= this.cosLookup.Length);

                // The value may not exceed the constructor's count, the length of the lookup
                // tables and the width of the accumulator.
                this.angleQuantization = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of levels for quantizing the distance dimension.
        /// </summary>
        /// <value>
        /// A 32-bit signed integer value that represents the number of levels for quantizing the distance dimension.
        /// </value>
        public int DistanceQuantization
        {
            get
            {
                return this.distanceQuantization;
            }
            set
            {
                // Checks for argument validity
                Core.Checks.CheckTrue(value > 0 && value <= this.pictureHough.Height);

                // The value may not exceed the constructor's count, the height of the
                // accumulator.
                this.distanceQuantization = value;
            }
        }

        /// <summary>
        /// Gets the picture of intensity values given by the Hough transform.
        /// </summary>
        /// <value>
        /// A <see cref="SpatialPicture"/> that represents an image of intensity values.
        /// </value>
        public SpatialPicture PictureHough
        {
            get
            {
                return this.pictureHough;
            }
        }

        /// <summary>
        /// Verifies the license at type construction.
        /// This ensures that if at least one type of this assembly is used, the license will be verified by the system.
        /// This one varies, as this is the safeguard to ensure that only members licensed for the transform type may be used.
        /// </summary>
        static HoughTransform()
        {
            // Check the license for transforms.
            Licensing.Checks.CheckLicense(60);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HoughTransform"/> class with the specified size and (sub)sampling factors.
        /// </summary>
        /// <param name="width">The width of the pictures to be processed by <see cref="AddImage"/>.</param>
        /// <param name="height">The height of the pictures to be processed by <see cref="AddImage"/>.</param>
        /// <param name="samplingFactorAngle">A double-precision floating-point number that represents the sampling factor for the angle dimension.</param>
        /// <param name="samplingFactorDistance">A double-precision floating-point number that represents the sampling factor for the distance dimension.</param>
        public HoughTransform(int width, int height, double samplingFactorAngle = 1.0, double samplingFactorDistance = 1.0)
            : this(MathUtils.Norm(width, height), samplingFactorAngle, samplingFactorDistance)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HoughTransform"/> class with the specified size and (sub)sampling factors.
        /// </summary>
        /// <param name="maximumDistance">The maximum distance of the Hough's transform space.</param>
        /// <param name="samplingFactorAngle">A double-precision floating-point number that represents the sampling factor for the angle dimension.</param>
        /// <param name="samplingFactorDistance">A double-precision floating-point number that represents the sampling factor for the distance dimension.</param>
        public HoughTransform(double maximumDistance, double samplingFactorAngle = 1.0, double samplingFactorDistance = 1.0)
        {
            // Checks for argument validity
            Core.Checks.CheckDouble(maximumDistance);
            // Values below 1 would make the distance count round up to a single bucket.
            Core.Checks.CheckTrue(maximumDistance >= 1.0);
            Core.Checks.CheckDouble(samplingFactorAngle);
            // Sampling factors of at least 1 can only reduce the number of buckets relative to the
            // maximum distance.
            Core.Checks.CheckTrue(samplingFactorAngle >= 1.0);
            Core.Checks.CheckDouble(samplingFactorDistance);
            Core.Checks.CheckTrue(samplingFactorDistance >= 1.0);

            // Calculate the quantization factors depending on the sampling factors given.
            this.angleQuantization = (int)System.Math.Ceiling(maximumDistance * HoughTransform.TwoPi / samplingFactorAngle);
            // Example: a 300 by 400 picture gives a maximum distance of 500, so with both factors
            // 1 there are ceil(500 * 2 pi) = 3142 angle buckets and 500 distance buckets.
            this.distanceQuantization = (int)System.Math.Ceiling(maximumDistance / samplingFactorDistance);

            // Calculates the distance between the subsequent angle buckets, that is, the bucket distance.
            this.angleResolution = HoughTransform.TwoPi / this.angleQuantization;

            // Calculates the distance between the subsequent distance buckets, that is, the bucket distance.
            this.distanceResolution = maximumDistance / this.distanceQuantization;

            // Creates the helper lookup tables for the trigonometric functions.
            this.cosLookup = new double[this.angleQuantization];
            // The sine and cosine are computed once per angle bucket so the voting loops avoid
            // calling trigonometric functions for every pixel.
            this.sinLookup = new double[this.angleQuantization];
            for (int i = 0; i < this.angleQuantization; i++)
            {
                // Angles run from 0 up to just below 2 pi, so every line appears with a
                // non-negative distance for one of its two normal directions.
                double angle = GetAngleValue(i);
                this.cosLookup[i] = System.Math.Cos(angle);
                this.sinLookup[i] = System.Math.Sin(angle);
            }

            // Initializes the image of the Hough space.
            this.pictureHough = new SpatialPicture(
                ColorSpace.Gray, // The color space of the output picture
                BitDepth.Bpp32, // The bit depth of the output picture
                this.angleQuantization, // The width in pixels of the output picture
                this.distanceQuantization); // The height in pixels of the output picture
        }

        /// <summary>
        /// Returns the normal vector of the line given by this polar angle.
        /// </summary>
        /// <param name="angle">The angle in radians.</param>
        /// <param name="nx">The x component of the normal to the line given by this angle.</param>
        /// <param name="ny">The y component of the normal to the line given by this angle.</param>
        /// <remarks>
        /// With this vector the points of this line can be defined by the equation <c>px * nx + py * ny = r</c>.
        /// </remarks>
        public static void GetNormal(double angle, out double nx, out double ny)
        {
            // Checks for argument validity
            Core.Checks.CheckDouble(angle);

            // Calculates the coordinates of this line.
            nx = System.Math.Cos(angle);
            // The components form a unit vector, so r in px * nx + py * ny = r is the true
            // perpendicular distance.
            ny = System.Math.Sin(angle);
        }

        /// <summary>
        /// Adds the given input image to this Hough transform's accumulator.
        /// </summary>
        /// <param name="pictureInput">A <see cref="SpatialPicture"/> that represents the input image.</param>
        /// <param name="normalize">A Boolean value specifying whether the Hough's accumulator is to be normalized after adding the image.</param>
        public void AddImage(SpatialPicture pictureInput, bool normalize = true)
        {
            // A picture with more than one plane is accepted only in a color space that can be
            // converted to gray.
            Checks.CheckPicture(pictureInput, true);
            Core.Checks.CheckTrue(ColorSpaceTransform.IsContextColorSpace(pictureInput.ColorSpace) || pictureInput.Planes == 1);

            // Create a grayscale copy of the plane if needed.
            SpatialPicture pictureGray;
            // Multi-plane input is converted to a new gray picture that this method owns and
            // disposes at the end; single-plane input is used as is and never disposed here.
            if (pictureInput.Planes != 1)
                pictureGray = (SpatialPicture)pictureInput.Convert(ColorSpace.Gray);
            else
                pictureGray = pictureInput;

            // Obtains the dimensions of the picture
            int width = pictureInput.Width;
            // The loops read plane 0 of the gray picture using the input's dimensions, which the
            // conversion keeps.
            int height = pictureInput.Height;

            // Acquires the accumulator's data pointer only once.
            float[,,] accumulator = (float[,,])this.pictureHough.Data;

            // Bit depths not listed below add no votes, and the accumulator is still normalized
            // when requested.
            switch (pictureGray.BitDepth)
            {
                case BitDepth.Bpp8:
                    {
                        // Retrieves the image raw data
                        byte[,,] data = (byte[,,])pictureGray.Data;

                        // Iterates over all rows of the picture
                        for (int y = 0; y < height; y++)
                            // Iterates over all columns of the picture
                            for (int x = 0; x < width; x++)
                            {
                                // Obtains the current pixel
                                byte value = data[0, y, x];

                                // Skips background pixels (if there is any)
                                if (value != 0)
                                    // Iterates over all angle values of the picture
                                    for (int ia = 0; ia < this.angleQuantization; ia++)
                                    {
                                        // Calculate the angle's corresponding distance
                                        int id = GetDistanceIndex(x * this.cosLookup[ia] + y * this.sinLookup[ia]);

                                        // Check whether the obtained index is valid
                                        if (id >= 0 && id < this.distanceQuantization)
                                            // Adds the current intensity value to the accumulator
                                            accumulator[0, id, ia] += value;
                                    }
                            }
                        // Each non-zero pixel votes with its intensity into every angle bucket
                        // where its distance rounds to a valid index; negative distances are
                        // dropped.
                        break;
                    }
                case BitDepth.Bpp16:
                    {
                        // Retrieves the image raw data
                        ushort[,,] data = (ushort[,,])pictureGray.Data;

                        // Iterates over all rows of the picture
                        for (int y = 0; y < height; y++)
                            // Iterates over all columns of the picture
                            for (int x = 0; x < width; x++)
                            {
                                // Obtains the current pixel
                                ushort value = data[0, y, x];

                                // Skips background pixels (if there is any)
                                if (value != 0)
                                    // Iterates over all angle values of the picture
                                    for (int ia = 0; ia < this.angleQuantization; ia++)
                                    {
                                        // Calculate the angle's corresponding distance
                                        int id = GetDistanceIndex(x * this.cosLookup[ia] + y * this.sinLookup[ia]);

                                        // Check whether the obtained index is valid
                                        if (id >= 0 && id < this.distanceQuantization)
                                            // Adds the current intensity value to the accumulator
                                            accumulator[0, id, ia] += value;
                                    }
                            }
                        // The 16-bit case votes exactly like the 8-bit case, only with the wider
                        // intensity range.
                        break;
                    }
                case BitDepth.Bpp32:
                    {
                        // Retrieves the image raw data
                        float[,,] data = (float[,,])pictureGray.Data;

                        // Iterates over all rows of the picture
                        for (int y = 0; y < height; y++)
                            // Iterates over all columns of the picture
                            for (int x = 0; x < width; x++)
                            {
                                // Obtains the current pixel
                                float value = data[0, y, x];

                                // Skips background pixels (if there is any)
                                if (!Precision.AlmostEqual(value, 0.0f))
                                    // Iterates over all angle values of the picture
                                    for (int ia = 0; ia < this.angleQuantization; ia++)
                                    {
                                        // Calculate the angle's corresponding distance
                                        int id = GetDistanceIndex(x * this.cosLookup[ia] + y * this.sinLookup[ia]);

                                        // Check whether the obtained index is valid
                                        if (id >= 0 && id < this.distanceQuantization)
                                            // Adds the current intensity value to the accumulator
                                            accumulator[0, id, ia] += value;
                                    }
                            }
                        // Floating-point pixels count as background when they are almost equal to
                        // zero, not only when they are exactly zero.
                        break;
                    }
                case BitDepth.Bpp64:
                    {
                        // Retrieves the image raw data
                        double[,,] data = (double[,,])pictureGray.Data;

                        // Iterates over all rows of the picture
                        for (int y = 0; y < height; y++)
                            // Iterates over all columns of the picture
                            for (int x = 0; x < width; x++)
                            {
                                // Obtains the current pixel
                                double value = data[0, y, x];

                                // Skips background pixels (if there is any)
                                if (!Precision.AlmostEqual(value, 0.0))
                                    // Iterates over all angle values of the picture
                                    for (int ia = 0; ia < this.angleQuantization; ia++)
                                    {
                                        // Calculate the angle's corresponding distance
                                        int id = GetDistanceIndex(x * this.cosLookup[ia] + y * this.sinLookup[ia]);

                                        // Check whether the obtained index is valid
                                        if (id >= 0 && id < this.distanceQuantization)
                                            // Adds the current intensity value to the accumulator
                                            accumulator[0, id, ia] += (float)value;
                                    }
                            }
                        // Double pixels are narrowed to float when added, because the accumulator
                        // is a 32-bit gray picture.
                        break;
                    }
            }

            // Normalizes the accumulator if requested.
            if (normalize)
                this.Normalize();

            // Free memory if any picture has been converted
            if (!object.ReferenceEquals(pictureGray, pictureInput))
                pictureGray.Dispose();
        }

        /// <summary>
        /// Adds the point indicated by the given coordinates to this Hough transform's accumulator.
        /// </summary>
        /// <param name="x">The x coordinate of the point to be added.</param>
        /// <param name="y">The y coordinate of the point to be added.</param>
        /// <param name="value">The intensity value of the point.</param>
        public void AddPoint(int x, int y, float value)
        {
            // Checks for argument validity
            Core.Checks.CheckSingle(value);
            // Only strictly positive weights are accepted; points whose distance falls outside the
            // accumulator add nothing for that angle.
            Core.Checks.CheckTrue(value > 0.0);

            // Acquires the accumulator's data pointer only once.
            float[,,] accumulator = (float[,,])this.pictureHough.Data;

            // Adds the new sample to the accumulator.
            for (int ia = 0; ia < this.angleQuantization; ia++)
            {
                // Calculate the angle's corresponding distance
                int id = GetDistanceIndex(x * this.cosLookup[ia] + y * this.sinLookup[ia]);

                // Screens out invalid coordinates
                if (id < 0 || id >= this.distanceQuantization)
                    continue;

                // The accumulator is not normalized here, unlike AddImage with its default
                // argument.
                accumulator[0, id, ia] += value;
            }
        }

        /// <summary>
        /// Clears this transform for reusage.
        /// </summary>
        public void Clear()
        {
            // Clears the picture of the Hough space.
            this.pictureHough.Clear(0.0);
        }

        /// <summary>
        /// Finds the highest peak within the Hough's accumulator.
        /// </summary>
        /// <returns>A <see cref="HoughPeak"/> that represents the highest peak.</returns>
        public HoughPeak FindGlobalPeak()
        {
            // Obtains the accumulator in a local.
            float[,,] data = (float[,,])this.pictureHough.Data;

            // Finds the global maximum over the whole picture.
            HoughPeak hp = HoughPeak.Empty;
            // Despite their names, ia runs over rows (distance indices) and id over columns (angle
            // indices); the peak is built as HoughPeak(id, ia), so its angle index is the column.
            for (int ia = 0; ia < this.pictureHough.Height; ia++)
                for (int id = 0; id < this.pictureHough.Width; id++)
                {
                    // Obtains the magnitude at the current position
                    float magnitude = data[0, ia, id];

                    // Checks for a local maximum.
                    if (magnitude > hp.Magnitude)
                        hp = new HoughPeak(id, ia, magnitude);
                }
            // If every cell is at or below the starting magnitude of HoughPeak.Empty, the empty
            // peak is returned and GetLine rejects it.
            return hp;
        }

        /// <summary>
        /// Finds all the local peaks of the Hough's accumulator.
        /// </summary>
        /// <param name="maximumPeakCount">A 32-bit signed integer that represents the maximum number of peaks to return.</param>
        /// <param name="minimumPeakDistance">A 32-bit signed integer that represents the minimum number of buckets to separate adjacent peaks.</param>
        /// <returns>An <see cref="IEnumerable{T}"/> of type <see cref="HoughPeak"/> that represents all the Hough peaks found.</returns>
        public IEnumerable<HoughPeak> FindLocalPeaks(int maximumPeakCount = HoughTransform.DefaultMaximumPeaks, int minimumPeakDistance = HoughTransform.MinimumPeakDistance)
        {
            // Checks for argument validity
            Core.Checks.CheckTrue(maximumPeakCount > 0);
            // A distance of 0 keeps every local maximum in a column, because no absolute
            // difference is less than 0.
            Core.Checks.CheckTrue(minimumPeakDistance >= 0);

            // Obtains the dimensions and the data pointer of the accumulator image.
            int height = this.pictureHough.Height;
            int width = this.pictureHough.Width;
            // The lambda takes the angle index first and the distance index second, the reverse of
            // the array order.
            float[,,] data = (float[,,])this.pictureHough.Data;

            // Local definition of a method that provides a way for obtaining values even for invalid indices.
            Func<int, int, float> matrix = (i, d) =>
            {
                // Distances out of range contribute nothing.
                if (d < 0 || d >= height)
                    return 0.0f;

                // Wraps the angle index in range if it is invalid.
                if (i < 0)
                    i = width + i;
                else if (i >= width)
                    i = width - i;

                // Returns the value at the given position.
                return data[0, d, i];
            };

            // The priority queue that is to be filled with the peaks found.
            PriorityQueue<float, HoughPeak> queue = new PriorityQueue<float, HoughPeak>(maximumPeakCount);

            // Horizontal lists that will hold the local maxima for inspecting the later.
            List<HoughPeak> hmax = new List<HoughPeak>();
            // Distances already accepted from the current angle column, used to suppress nearby
            // peaks in the same column.
            List<double> adistance = new List<double>();

            // Finds the local maxima on the horizontal lines
            for (int ihorz = 0; ihorz < this.pictureHough.Width; ihorz++)
            {
                // Clears the list of local maxima
                hmax.Clear();
                // Suppression works only inside one angle column; peaks in neighboring columns are
                // never compared with each other.
                adistance.Clear();

                // Locates all local maxima on the current horizontal line
                for (int ivert = 0; ivert < this.pictureHough.Height; ivert++)
                {
                    // Gets the center magnitude.
                    float center = data[0, ivert, ihorz];

                    // Checks whether the center pixel if bigger than the whole "cross" area
                    if (center > matrix(ihorz - 1, ivert - 1) && center > matrix(ihorz - 1, ivert) && center > matrix(ihorz - 1, ivert + 1)
                        && center > matrix(ihorz, ivert - 1) && center > matrix(ihorz, ivert + 1)
                        && center > matrix(ihorz + 1, ivert - 1) && center > matrix(ihorz + 1, ivert) && center > matrix(ihorz + 1, ivert + 1))
                        // Adds a peak to the horizontal list of candidates.
                        hmax.Add(new HoughPeak(ihorz, ivert, center));
                }

                // Sorts the horizontal list in descending order of magnitude.
                hmax.Sort();

                // Checks for other passing elements of the current line.
                foreach (HoughPeak hpmax in hmax)
                {
                    // Obtains the distance for the current index.
                    double distance = this.GetDistanceValue(hpmax.IndexDistance);

                    // Checks if there is already one similar element in the list.
                    if (!adistance.Any(item => System.Math.Abs(distance - item) < minimumPeakDistance))
                    {
                        // Enqueues the current item.
                        queue.Enqueue(-hpmax.Magnitude, hpmax);

                        // Adds the current distance to the list of added distances.
                        adistance.Add(distance);
                    }
                }
            }

            // Here the queue of local peaks is returned.
            return queue;
        }

        /// <summary>
        /// Gets the angle index that belongs to the specified angle value.
        /// </summary>
        /// <param name="angle">A angle value to obtain the corresponding angle index.</param>
        /// <returns>A 32-bit signed integer that represents the index for the angle given.</returns>
        public int GetAngleIndex(double angle)
        {
            // No wrapping is done, so angles outside [0, 2 pi) give indices outside the
            // accumulator.
            return (int)System.Math.Round(angle / this.angleResolution);
        }

        /// <summary>
        /// Gets the angle value that belongs to the specified angle index.
        /// </summary>
        /// <param name="indexAngle">An index to obtain the corresponding angle value.</param>
        /// <returns>A double-precision floating-point number that represents the angle value belonging to the given index.</returns>
        public double GetAngleValue(int indexAngle)
        {
            // Returns the looked-up value for the angle.
            return indexAngle * this.angleResolution;
        }

        /// <summary>
        /// Gets the distance index that belongs to the specified distance value.
        /// </summary>
        /// <param name="distance">A distance value to obtain the corresponding distance index.</param>
        /// <returns>A 32-bit signed integer that represents the index for the distance given.</returns>
        public int GetDistanceIndex(double distance)
        {
            // Rounding to the nearest bucket: with resolution 1.0, a distance of 2.5 gives index
            // 2, because Math.Round rounds halves to even, and 3.5 gives 4.
            return (int)System.Math.Round(distance / this.distanceResolution);
        }

        /// <summary>
        /// Gets the distance value that belongs to the specified distance index.
        /// </summary>
        /// <param name="indexDistance">An index to obtain the corresponding distance value.</param>
        /// <returns>A double-precision floating-point number that represents the distance belonging to the distance index given.</returns>
        public double GetDistanceValue(int indexDistance)
        {
            // Returns the looked-up distance for the index.
            return indexDistance * this.distanceResolution;
        }

        /// <summary>
        /// Returns the line represented this Hough's peak.
        /// </summary>
        /// <param name="peak">The Hough peak to consider.</param>
        /// <returns>A <see cref="Line"/> that represents the line found in the image.</returns>
        /// <remarks>
        /// The coordinate of the line's perpendicular point are calculated with the currently set scales.
        /// </remarks>
        public Line GetLine(HoughPeak peak)
        {
            // Checks for argument validity
            Core.Checks.CheckFalse(peak.IsEmpty);

            // The normal is (nx, ny) and the points satisfy nx * px + ny * py - r = 0, which is
            // why the constant term is -r.
            double r, nx, ny;
            this.GetLine(peak, out r, out nx, out ny);
            // The constant term is -r, so Line's third coefficient holds the negated distance.
            return new Line(nx, ny, -r);
        }

        /// <summary>
        /// Returns the parameters of the line represented by a HoughPeak (the normal distance, the normal vector components for this line).
        /// </summary>
        /// <param name="peak">The Hough peak to consider.</param>
        /// <param name="r">The distance of the line towards the origin of the coordinate system.</param>
        /// <param name="nx">The x component of the normal to the line given by this angle.</param>
        /// <param name="ny">The y component of the normal to the line given by this angle.</param>
        public void GetLine(HoughPeak peak, out double r, out double nx, out double ny)
        {
            // Checks for argument validity
            Core.Checks.CheckFalse(peak.IsEmpty);

            // Calculates the distance parameter.
            r = this.GetDistanceValue(peak.IndexDistance);

            // Calculates the normal vector of the line.
            GetNormal(this.GetAngleValue(peak.IndexAngle), out nx, out ny);
        }

        /// <summary>
        /// Returns the normal vector of the line given by this angle index.
        /// </summary>
        /// <param name="indexAngle">The angle index to lookup.</param>
        /// <param name="nx">The x component of the normal to the line given by this angle.</param>
        /// <param name="ny">The y component of the normal to the line given by this angle.</param>
        /// <remarks>
        /// With this vector the points of this line can be defined by the equation <c>px * nx + py * ny = r</c>.
        /// </remarks>
        public void GetNormal(int indexAngle, out double nx, out double ny)
        {
            // Call the method above (for convenience).
            GetNormal(this.GetAngleValue(indexAngle), out nx, out ny);
        }

        /// <summary>
        /// Calculates the sampling coordinates of a line given by the specified Hough peak.
        /// </summary>
        /// <param name="peak">The Hough peak to consider</param>
        /// <param name="maxX">Maximum X sampling value.</param>
        /// <param name="maxY">Maximum Y sampling value.</param>
        /// <param name="p1">Output sampling coordinates of the line's first point.</param>
        /// <param name="p2">Output sampling coordinates of the line's second point.</param>
        /// <remarks>
        /// The sampling coordinates are calculated with the currently set scales.
        /// </remarks>
        public void GetSampleCoordinates(HoughPeak peak, int maxX, int maxY, out FloatingPoint p1, out FloatingPoint p2)
        {
            // Delegates to the overload taking the indices.
            GetSampleCoordinates(peak.IndexAngle, peak.IndexDistance, maxX, maxY, out p1, out p2);
        }

        /// <summary>
        /// Calculates the sampling coordinates of a line given by the specified Hough indices.
        /// </summary>
        /// <param name="indexAngle">Index of the normal angle of the searched line. Index to the 2D "angle" dimension in the accumulator.</param>
        /// <param name="indexDistance">Index of the normal distance of the searched line. Index to the 2D "distance" dimension in the accumulator.</param>
        /// <param name="maxX">Maximum X sampling value.</param>
        /// <param name="maxY">Maximum Y sampling value.</param>
        /// <param name="p1">Output sampling coordinates of the line's first point.</param>
        /// <param name="p2">Output sampling coordinates of the line's second point.</param>
        /// <remarks>
        /// The sampling coordinates are calculated with the currently set scales.
        /// </remarks>
        public void GetSampleCoordinates(int indexAngle, int indexDistance, int maxX, int maxY, out FloatingPoint p1, out FloatingPoint p2)
        {
            // Obtains the normal angel and distance.
            double r = this.GetDistanceValue(indexDistance);
            // The peak's angle index is turned into the unit normal through GetAngleValue.
            double nx, ny;
            GetNormal(indexAngle, out nx, out ny);

            // Delegates to the overload taking the normal vector.
            GetSampleCoordinates(nx, ny, r, maxX, maxY, out p1, out p2);
        }

        /// <summary>
        /// Calculates the sampling coordinates of a line given by the specified normal angle and normal distance
        /// (normal to this line).
        /// </summary>
        /// <param name="nx">The x component of the normal to the line given by this angle.</param>
        /// <param name="ny">The y component of the normal to the line given by this angle.</param>
        /// <param name="r">Normal distance of the line towards the origin of the coordinate system.</param>
        /// <param name="maxX">Maximum X sampling value.</param>
        /// <param name="maxY">Maximum Y sampling value.</param>
        /// <param name="p1">Output: sampling coordinates of the line's first point.</param>
        /// <param name="p2">Output: sampling coordinates of the line's second point.</param>
        public void GetSampleCoordinates(double nx, double ny, double r, int maxX, int maxY, out FloatingPoint p1, out FloatingPoint p2)
        {
            // Checks for argument validity
            Core.Checks.CheckDouble(nx);
            Core.Checks.CheckDouble(ny);
            Core.Checks.CheckDouble(r);
            // A zero distance is rejected, so lines through the origin cannot be sampled.
            Core.Checks.CheckTrue(r > 0);
            Core.Checks.CheckTrue(maxX >= 0);
            Core.Checks.CheckTrue(maxY >= 0);

            // Calculates the sampling points
            if (nx < ny)
            {
                // When ny exceeds nx, the line is intersected with x = 0 and x = maxX, dividing by
                // ny.
                p1 = new FloatingPoint(0, r / ny);
                // Example: nx = 0, ny = 1, r = 10, maxX = 100 gives the points (0, 10) and (100,
                // 10).
                p2 = new FloatingPoint(maxX, (r - maxX * nx) / ny);
            }
            else
            {
                // Otherwise the line is intersected with y = 0 and y = maxY, dividing by nx; nx
                // may be zero or negative here.
                p1 = new FloatingPoint(r / nx, 0);
                p2 = new FloatingPoint((r - maxY * ny) / nx, maxY);
            }
        }

        /// <summary>
        /// Normalizes the accumulator to the range of [0..1]
        /// </summary>
        public void Normalize()
        {
            // Every AddImage call with the default argument normalizes again, so votes from
            // earlier pictures are rescaled along with the new ones.
            this.pictureHough.Normalize(true);
        }

        /// <summary>
        /// Releases the resources allocated by this instance.
        /// </summary>
        public void Dispose()
        {
            // Once disposed, the accumulator is gone and no other member may be used.
            this.pictureHough.Dispose();
        }
    }
}
