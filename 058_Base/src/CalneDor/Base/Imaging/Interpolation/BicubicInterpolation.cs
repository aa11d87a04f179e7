using System;
using Cudafy;
using CalneDor.Base.Imaging.Interpolation;
using CalneDor.Base.Pictures;
using CalneDor.Core.Gpu;

namespace CalneDor.Base.Imaging.Interpolation
{
	/// <summary>
	/// Implements Bicubic interpolation.
	/// </summary>
	/// <remarks>
	/// Modifies only those planes in the target that are present in the source. The other planes remain unchanged.
	/// </remarks>
	public sealed class BicubicInterpolation : Interpolation
	{
		/// <summary>
		/// The value passed to the GPU launch configuration.
		/// </summary>
		private const byte LaunchParameter = 112;

		/// <summary>
		/// Gets the radius of the interpolator.
		/// </summary>
		public override int Radius
		{
			// Two samples on each side of the point are read: offsets -1 and 0 on one side, +1 and
			// +2 on the other.
			get { return 0x2; }
		}

		/// <summary>
		/// Creates a new instance of <see cref="BicubicInterpolation"/> class.
		/// </summary>
		/// <param name="planes">The planes.</param>
		public BicubicInterpolation(int planes)
			: base(planes)
		{
		}

		/// <summary>
		/// Interpolates the value at the specified point.
		/// </summary>
		/// <param name="source">The source data.</param>
		/// <param name="planes">The planes.</param>
		/// <param name="boundX">The bound in <b>X</b> dimension.</param>
		/// <param name="boundY">The bound in <b>Y</b> dimension.</param>
		/// <param name="x">The <b>X</b> coordinate.</param>
		/// <param name="y">The <b>Y</b> coordinate.</param>
		/// <param name="values">The interpolated values for each individual plane.</param>
		public override void GetPixel8(byte[, ,] source, int planes, int boundX, int boundY, double x, double y, byte[] values)
		{
			// Floor rather than a cast keeps the base index below x for negative x. For -0.5 it
			// gives -1, not 0, so dx stays in [0, 1).
			int i = (int)System.Math.Floor(x);
			int j = (int)System.Math.Floor(y);

			// The fractional offset from column i. Its square and cube are computed once and
			// reused for every row and plane.
			double dx = x - (double) i;
			double dx2 = dx * dx;
			double dx3 = dx2 * dx;

			double dy = y - (double) j;
			double dy2 = dy * dy;
			double dy3 = dy2 * dy;

			// Neighbour indices are clamped, so at an edge the border sample is repeated. With i =
			// 0, x0 is 0, and with i = boundX, x1 and x2 both equal boundX. The centre indices i
			// and j are used unclamped and must already lie in range.
			int x0 = System.Math.Max(i - 0x1, 0x0);
			int x1 = System.Math.Min(i + 0x1, boundX);
			int x2 = System.Math.Min(i + 0x2, boundX);

			int y0 = System.Math.Max(j - 0x1, 0x0);
			int y1 = System.Math.Min(j + 0x1, boundY);
			int y2 = System.Math.Min(j + 0x2, boundY);

			// Four horizontal cubics, one per row y0, j, y1, y2, are combined by a vertical cubic
			// in dy. Rows are interpolated first, so swapping the roles of dx and dy here would
			// change the result.
			for (int k = 0x0; k < planes; k++)
			{
				double rowt0 = GetCubic(source[k, y0, x0], source[k, y0, i], source[k, y0, x1], source[k, y0, x2], dx, dx2, dx3);
				double rowt1 = GetCubic(source[k, j, x0], source[k, j, i], source[k, j, x1], source[k, j, x2], dx, dx2, dx3);
				double rowt2 = GetCubic(source[k, y1, x0], source[k, y1, i], source[k, y1, x1], source[k, y1, x2], dx, dx2, dx3);
				double rowt3 = GetCubic(source[k, y2, x0], source[k, y2, i], source[k, y2, x1], source[k, y2, x2], dx, dx2, dx3);

				// Overshoot of the cubic can leave the 0..255 range near sharp edges. Clamping
				// before the cast stops values such as 260 from wrapping around.
				values[k] = (byte) System.Math.Round(System.Math.Min(System.Math.Max(GetCubic(rowt0, rowt1, rowt2, rowt3, dy, dy2, dy3), 0D), 0xFFUL));
			}
		}

		/// <summary>
		/// Interpolates the value at the specified point.
		/// </summary>
		/// <param name="source">The source data.</param>
		/// <param name="planes">The planes.</param>
		/// <param name="boundX">The bound in <b>X</b> dimension.</param>
		/// <param name="boundY">The bound in <b>Y</b> dimension.</param>
		/// <param name="x">The <b>X</b> coordinate.</param>
		/// <param name="y">The <b>Y</b> coordinate.</param>
		/// <param name="values">The interpolated values for each individual plane.</param>
		public override void GetPixel16(ushort[, ,] source, int planes, int boundX, int boundY, double x, double y, ushort[] values)
		{
			int i = (int)System.Math.Floor(x);
			int j = (int)System.Math.Floor(y);

			double dx = x - (double)i;
			double dx2 = dx * dx;
			double dx3 = dx2 * dx;

			double dy = y - (double)j;
			double dy2 = dy * dy;
			double dy3 = dy2 * dy;

			int x0 = System.Math.Max(i - 0x1, 0x0);
			int x1 = System.Math.Min(i + 0x1, boundX);
			int x2 = System.Math.Min(i + 0x2, boundX);

			int y0 = System.Math.Max(j - 0x1, 0x0);
			int y1 = System.Math.Min(j + 0x1, boundY);
			int y2 = System.Math.Min(j + 0x2, boundY);

			for (int k = 0x0; k < planes; k++)
			{
				double rowt0 = GetCubic(source[k, y0, x0], source[k, y0, i], source[k, y0, x1], source[k, y0, x2], dx, dx2, dx3);
				double rowt1 = GetCubic(source[k, j, x0], source[k, j, i], source[k, j, x1], source[k, j, x2], dx, dx2, dx3);
				double rowt2 = GetCubic(source[k, y1, x0], source[k, y1, i], source[k, y1, x1], source[k, y1, x2], dx, dx2, dx3);
				double rowt3 = GetCubic(source[k, y2, x0], source[k, y2, i], source[k, y2, x1], source[k, y2, x2], dx, dx2, dx3);

				// Clamped to 0..65535 before the cast for the same reason as the 8-bit case.
				values[k] = (ushort)System.Math.Round(System.Math.Min(System.Math.Max(GetCubic(rowt0, rowt1, rowt2, rowt3, dy, dy2, dy3), 0D), 0xFFFFUL));
			}
		}

		/// <summary>
		/// Interpolates the value at the specified point.
		/// </summary>
		/// <param name="source">The source data.</param>
		/// <param name="planes">The planes.</param>
		/// <param name="boundX">The bound in <b>X</b> dimension.</param>
		/// <param name="boundY">The bound in <b>Y</b> dimension.</param>
		/// <param name="x">The <b>X</b> coordinate.</param>
		/// <param name="y">The <b>Y</b> coordinate.</param>
		/// <param name="values">The interpolated values for each individual plane.</param>
		public override void GetPixel16(short[, ,] source, int planes, int boundX, int boundY, double x, double y, short[] values)
		{
			int i = (int)System.Math.Floor(x);
			int j = (int)System.Math.Floor(y);

			double dx = x - (double)i;
			double dx2 = dx * dx;
			double dx3 = dx2 * dx;

			double dy = y - (double)j;
			double dy2 = dy * dy;
			double dy3 = dy2 * dy;

			int x0 = System.Math.Max(i - 0x1, 0x0);
			int x1 = System.Math.Min(i + 0x1, boundX);
			int x2 = System.Math.Min(i + 0x2, boundX);

			int y0 = System.Math.Max(j - 0x1, 0x0);
			int y1 = System.Math.Min(j + 0x1, boundY);
			int y2 = System.Math.Min(j + 0x2, boundY);

			for (int k = 0x0; k < planes; k++)
			{
				double rowt0 = GetCubic(source[k, y0, x0], source[k, y0, i], source[k, y0, x1], source[k, y0, x2], dx, dx2, dx3);
				double rowt1 = GetCubic(source[k, j, x0], source[k, j, i], source[k, j, x1], source[k, j, x2], dx, dx2, dx3);
				double rowt2 = GetCubic(source[k, y1, x0], source[k, y1, i], source[k, y1, x1], source[k, y1, x2], dx, dx2, dx3);
				double rowt3 = GetCubic(source[k, y2, x0], source[k, y2, i], source[k, y2, x1], source[k, y2, x2], dx, dx2, dx3);

				// Signed data is clamped to the full short range rather than to zero.
				values[k] = (short)System.Math.Round(System.Math.Min(System.Math.Max(GetCubic(rowt0, rowt1, rowt2, rowt3, dy, dy2, dy3), (double)short.MinValue), (double)short.MaxValue));
			}
		}

		/// <summary>
		/// Interpolates the value at the specified point.
		/// </summary>
		/// <param name="source">The source data.</param>
		/// <param name="planes">The planes.</param>
		/// <param name="boundX">The bound in <b>X</b> dimension.</param>
		/// <param name="boundY">The bound in <b>Y</b> dimension.</param>
		/// <param name="x">The <b>X</b> coordinate.</param>
		/// <param name="y">The <b>Y</b> coordinate.</param>
		/// <param name="values">The interpolated values for each individual plane.</param>
		public override void GetPixel32(int[, ,] source, int planes, int boundX, int boundY, double x, double y, int[] values)
		{
			int i = (int)System.Math.Floor(x);
			int j = (int)System.Math.Floor(y);

			double dx = x - (double)i;
			double dx2 = dx * dx;
			double dx3 = dx2 * dx;

			double dy = y - (double)j;
			double dy2 = dy * dy;
			double dy3 = dy2 * dy;

			int x0 = System.Math.Max(i - 0x1, 0x0);
			int x1 = System.Math.Min(i + 0x1, boundX);
			int x2 = System.Math.Min(i + 0x2, boundX);

			int y0 = System.Math.Max(j - 0x1, 0x0);
			int y1 = System.Math.Min(j + 0x1, boundY);
			int y2 = System.Math.Min(j + 0x2, boundY);

			for (int k = 0x0; k < planes; k++)
			{
				double rowt0 = GetCubic(source[k, y0, x0], source[k, y0, i], source[k, y0, x1], source[k, y0, x2], dx, dx2, dx3);
				double rowt1 = GetCubic(source[k, j, x0], source[k, j, i], source[k, j, x1], source[k, j, x2], dx, dx2, dx3);
				double rowt2 = GetCubic(source[k, y1, x0], source[k, y1, i], source[k, y1, x1], source[k, y1, x2], dx, dx2, dx3);
				double rowt3 = GetCubic(source[k, y2, x0], source[k, y2, i], source[k, y2, x1], source[k, y2, x2], dx, dx2, dx3);

				// The double result is clamped to the int range before rounding, so overshoot past
				// int.MaxValue cannot overflow the cast.
				values[k] = (int)System.Math.Round(System.Math.Min(System.Math.Max(GetCubic(rowt0, rowt1, rowt2, rowt3, dy, dy2, dy3), (double)int.MinValue), (double)int.MaxValue));
			}
		}

		/// <summary>
		/// Interpolates the value at the specified point.
		/// </summary>
		/// <param name="source">The source data.</param>
		/// <param name="planes">The planes.</param>
		/// <param name="boundX">The bound in <b>X</b> dimension.</param>
		/// <param name="boundY">The bound in <b>Y</b> dimension.</param>
		/// <param name="x">The <b>X</b> coordinate.</param>
		/// <param name="y">The <b>Y</b> coordinate.</param>
		/// <param name="values">The interpolated values for each individual plane.</param>
		public override void GetPixel32(float[, ,] source, int planes, int boundX, int boundY, double x, double y, float[] values)
		{
			int i = (int)System.Math.Floor(x);
			int j = (int)System.Math.Floor(y);

			double dx = x - (double)i;
			double dx2 = dx * dx;
			double dx3 = dx2 * dx;

			double dy = y - (double)j;
			double dy2 = dy * dy;
			double dy3 = dy2 * dy;

			int x0 = System.Math.Max(i - 0x1, 0x0);
			int x1 = System.Math.Min(i + 0x1, boundX);
			int x2 = System.Math.Min(i + 0x2, boundX);

			int y0 = System.Math.Max(j - 0x1, 0x0);
			int y1 = System.Math.Min(j + 0x1, boundY);
			int y2 = System.Math.Min(j + 0x2, boundY);

			for (int k = 0x0; k < planes; k++)
			{
				double rowt0 = GetCubic(source[k, y0, x0], source[k, y0, i], source[k, y0, x1], source[k, y0, x2], dx, dx2, dx3);
				double rowt1 = GetCubic(source[k, j, x0], source[k, j, i], source[k, j, x1], source[k, j, x2], dx, dx2, dx3);
				double rowt2 = GetCubic(source[k, y1, x0], source[k, y1, i], source[k, y1, x1], source[k, y1, x2], dx, dx2, dx3);
				double rowt3 = GetCubic(source[k, y2, x0], source[k, y2, i], source[k, y2, x1], source[k, y2, x2], dx, dx2, dx3);

				// Float output is not clamped, so overshoot values are kept.
				values[k] = (float)GetCubic(rowt0, rowt1, rowt2, rowt3, dy, dy2, dy3);
			}
		}

		/// <summary>
		/// Interpolates the value at the specified point.
		/// </summary>
		/// <param name="source">The source data.</param>
		/// <param name="planes">The planes.</param>
		/// <param name="boundX">The bound in <b>X</b> dimension.</param>
		/// <param name="boundY">The bound in <b>Y</b> dimension.</param>
		/// <param name="x">The <b>X</b> coordinate.</param>
		/// <param name="y">The <b>Y</b> coordinate.</param>
		/// <param name="values">The interpolated values for each individual plane.</param>
		public override void GetPixel64(double[, ,] source, int planes, int boundX, int boundY, double x, double y, double[] values)
		{
			int i = (int)System.Math.Floor(x);
			int j = (int)System.Math.Floor(y);

			double dx = x - (double)i;
			double dx2 = dx * dx;
			double dx3 = dx2 * dx;

			double dy = y - (double)j;
			double dy2 = dy * dy;
			double dy3 = dy2 * dy;

			int x0 = System.Math.Max(i - 0x1, 0x0);
			int x1 = System.Math.Min(i + 0x1, boundX);
			int x2 = System.Math.Min(i + 0x2, boundX);

			int y0 = System.Math.Max(j - 0x1, 0x0);
			int y1 = System.Math.Min(j + 0x1, boundY);
			int y2 = System.Math.Min(j + 0x2, boundY);

			for (int k = 0x0; k < planes; k++)
			{
				double rowt0 = GetCubic(source[k, y0, x0], source[k, y0, i], source[k, y0, x1], source[k, y0, x2], dx, dx2, dx3);
				double rowt1 = GetCubic(source[k, j, x0], source[k, j, i], source[k, j, x1], source[k, j, x2], dx, dx2, dx3);
				double rowt2 = GetCubic(source[k, y1, x0], source[k, y1, i], source[k, y1, x1], source[k, y1, x2], dx, dx2, dx3);
				double rowt3 = GetCubic(source[k, y2, x0], source[k, y2, i], source[k, y2, x1], source[k, y2, x2], dx, dx2, dx3);

				// Double output is neither clamped nor rounded.
				values[k] = GetCubic(rowt0, rowt1, rowt2, rowt3, dy, dy2, dy3);
			}
		}

		/// <summary>
		/// Interpolates an image.
		/// </summary>
		/// <param name="sourcePicture">The source picture.</param>
		/// <param name="targetPicture">The target picture.</param>
		/// <param name="coordsPicture">The coordinates picture.</param>
		/// <param name="processingInfo">The processing info.</param>
		protected override void InterpolateImageInternal(SpatialPicture sourcePicture, SpatialPicture targetPicture, CoordsPicture coordsPicture, GpuProcessingInfo processingInfo)
		{
			// The grid covers the target size, one thread per target pixel. LaunchParameter is
			// passed through to the launch configuration unchanged.
			GpuLaunchInfo configuration = processingInfo.GetLaunchInfo(targetPicture.Width, targetPicture.Height, LaunchParameter);

			// The kernel is chosen by the source bit depth, and the target and coordinate data are
			// cast to the matching array types. A target with a different element type makes the
			// cast throw.
			switch (sourcePicture.BitDepth)
			{
				case ColorManagement.BitDepth.Bpp8:
				{
					processingInfo.Device.Gpu.Launch(configuration.BlocksPerGrid, configuration.ThreadsPerBlock, KernelBicubicInterpolationInterpolateImage8,
						(byte[, ,])sourcePicture.Data, (byte[, ,])targetPicture.Data, (float[, ,])coordsPicture.Data);

					break;
				}

				case ColorManagement.BitDepth.Bpp16:
				{
					processingInfo.Device.Gpu.Launch(configuration.BlocksPerGrid, configuration.ThreadsPerBlock, KernelBicubicInterpolationInterpolateImage16,
						(ushort[, ,])sourcePicture.Data, (ushort[, ,])targetPicture.Data, (float[, ,])coordsPicture.Data);

					break;
				}

				case ColorManagement.BitDepth.Bpp32:
				{
					processingInfo.Device.Gpu.Launch(configuration.BlocksPerGrid, configuration.ThreadsPerBlock, KernelBicubicInterpolationInterpolateImage32,
						(float[, ,])sourcePicture.Data, (float[, ,])targetPicture.Data, (float[, ,])coordsPicture.Data);

					break;
				}

				case ColorManagement.BitDepth.Bpp64:
				{
					// For 64-bit data, only the double-precision check on the device is performed
					// here.
					Checks.CheckGpuDoublePrecision();

					break;
				}
			}
		}

		/// <summary>
		/// Gets interpolated value along a polynomial.
		/// </summary>
		/// <param name="a">The <see cref="double"/> value.</param>
		/// <param name="val">The <see cref="double"/> value.</param>
		/// <param name="b">The <see cref="double"/> value.</param>
		/// <param name="c">The <see cref="double"/> value.</param>
		/// <param name="dx">The <see cref="double"/> value.</param>
		/// <param name="dx2">The <see cref="double"/> value.</param>
		/// <param name="dx3">The <see cref="double"/> value.</param>
		/// <returns>
		/// A <see cref="double"/> value.
		/// </returns>
		private static double GetCubic(double a, double val, double b, double c, double dx, double dx2, double dx3)
		{
			// Evaluates the cubic through four equally spaced samples at offsets -1, 0, 1 and 2,
			// with dx in [0, 1) measured from the sample val. At dx = 0 it returns val exactly,
			// and at dx = 1 it returns b. For a linear ramp a = -1, val = 0, b = 1, c = 2, the dx2
			// and dx3 terms cancel and the result is dx itself, so 0.5 yields 0.5.
			return val + (-0.3333333333333333 * (a - val) + (b - val) - 0.16666666666666666 * (c - val)) * dx + (0.5 * (a - val) + 0.5 * (b - val)) * dx2 + (-0.16666666666666666 * (a - val) - 0.5 * (b - val) + 0.16666666666666666 * (c - val)) * dx3;
		}

		#region GPU code

		/// <summary>
		/// Interpolates an image.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The data source.</param>
		/// <param name="dataTarget">The data target.</param>
		/// <param name="dataCoords">The data coords.</param>
		[Cudafy]
		public static void KernelBicubicInterpolationInterpolateImage8(GThread thread, byte[, ,] dataSource, byte[, ,] dataTarget, float[, ,] dataCoords)
		{
			// Global pixel position of this thread. The grid can be larger than the image, hence
			// the bounds test below.
			int ptrX = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			int ptrY = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

			// Dimension 2 is the width and dimension 1 is the height. Threads outside the target
			// write nothing.
			if ((ptrX < dataTarget.GetLength(0x2)) && (ptrY < dataTarget.GetLength(0x1)))
			{
				// Plane 0 of the coordinate picture holds the source X and plane 1 holds the
				// source Y for this target pixel.
				float coordX = dataCoords[0x0, ptrY, ptrX];
				float coordY = dataCoords[0x1, ptrY, ptrX];

				float dataCoordsZ = dataCoords[0x2, ptrY, ptrX];

				// The largest valid source indices. They are used both to reject coordinates and
				// to clamp neighbours.
				int boundX = dataSource.GetLength(0x2) - 0x1;
				int boundY = dataSource.GetLength(0x1) - 0x1;

				// A zero third coordinate plane, or a position outside the source, leaves the
				// target pixel as it was. Coordinates exactly equal to the bound are accepted, and
				// the clamped neighbours then repeat the last row or column.
				if ((dataCoordsZ == 0.0F) || (coordX < 0.0F) || (coordX > boundX) || (coordY < 0.0F) || (coordY > boundY))
				{
					return;
				}

				// After the range test above, coordX is at least 0, so the floor is never negative
				// and the centre indices j and k stay in range.
				int j = (int)GMath.Floor(coordX);
				int k = (int)GMath.Floor(coordY);

				float dx = coordX - (float)j;
				float dx2 = dx * dx;
				float dx3 = dx2 * dx;

				float dy = coordY - (float)k;
				float dy2 = dy * dy;
				float dy3 = dy2 * dy;

				int x0 = System.Math.Max(j - 0x1, 0x0);
				int x1 = System.Math.Min(j + 0x1, boundX);
				int x2 = System.Math.Min(j + 0x2, boundX);

				int y0 = System.Math.Max(k - 0x1, 0x0);
				int y1 = System.Math.Min(k + 0x1, boundY);
				int y2 = System.Math.Min(k + 0x2, boundY);

				// Every source plane is written to the same plane index in the target. Target
				// planes beyond the source plane count are left untouched.
				int planes = dataSource.GetLength(0x0);

				for (int l = 0x0; l < planes; l++)
				{
					float rowt0 = KernelBicubicInterpolationGetCubic32(dataSource[l, y0, x0], dataSource[l, y0, j], dataSource[l, y0, x1], dataSource[l, y0, x2], dx, dx2, dx3);
					float rowt1 = KernelBicubicInterpolationGetCubic32(dataSource[l, k, x0], dataSource[l, k, j], dataSource[l, k, x1], dataSource[l, k, x2], dx, dx2, dx3);
					float rowt2 = KernelBicubicInterpolationGetCubic32(dataSource[l, y1, x0], dataSource[l, y1, j], dataSource[l, y1, x1], dataSource[l, y1, x2], dx, dx2, dx3);
					float rowt3 = KernelBicubicInterpolationGetCubic32(dataSource[l, y2, x0], dataSource[l, y2, j], dataSource[l, y2, x1], dataSource[l, y2, x2], dx, dx2, dx3);

					// Rounds after clamping to 0..255, so cubic overshoot cannot wrap when cast to
					// byte.
					dataTarget[l, ptrY, ptrX] = (byte)GMath.Round(GMath.Min(GMath.Max(KernelBicubicInterpolationGetCubic32(rowt0, rowt1, rowt2, rowt3, dy, dy2, dy3), 0F), 0xFF));
				}
			}
		}

		/// <summary>
		/// Interpolates an image.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The data source.</param>
		/// <param name="dataTarget">The data target.</param>
		/// <param name="dataCoords">The data coords.</param>
		[Cudafy]
		public static void KernelBicubicInterpolationInterpolateImage16(GThread thread, ushort[, ,] dataSource, ushort[, ,] dataTarget, float[, ,] dataCoords)
		{
			int ptrX = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			int ptrY = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

			if ((ptrX < dataTarget.GetLength(0x2)) && (ptrY < dataTarget.GetLength(0x1)))
			{
				float coordX = dataCoords[0x0, ptrY, ptrX];
				float coordY = dataCoords[0x1, ptrY, ptrX];

				float dataCoordsZ = dataCoords[0x2, ptrY, ptrX];

				int boundX = dataSource.GetLength(0x2) - 0x1;
				int boundY = dataSource.GetLength(0x1) - 0x1;

				if ((dataCoordsZ == 0.0F) || (coordX < 0.0F) || (coordX > boundX) || (coordY < 0.0F) || (coordY > boundY))
				{
					return;
				}

				int j = (int)GMath.Floor(coordX);
				int k = (int)GMath.Floor(coordY);

				float dx = coordX - (float)j;
				float dx2 = dx * dx;
				float dx3 = dx2 * dx;

				float dy = coordY - (float)k;
				float dy2 = dy * dy;
				float dy3 = dy2 * dy;

				int x0 = System.Math.Max(j - 0x1, 0x0);
				int x1 = System.Math.Min(j + 0x1, boundX);
				int x2 = System.Math.Min(j + 0x2, boundX);

				int y0 = System.Math.Max(k - 0x1, 0x0);
				int y1 = System.Math.Min(k + 0x1, boundY);
				int y2 = System.Math.Min(k + 0x2, boundY);

				int planes = dataSource.GetLength(0x0);

				for (int l = 0x0; l < planes; l++)
				{
					float rowt0 = KernelBicubicInterpolationGetCubic32(dataSource[l, y0, x0], dataSource[l, y0, j], dataSource[l, y0, x1], dataSource[l, y0, x2], dx, dx2, dx3);
					float rowt1 = KernelBicubicInterpolationGetCubic32(dataSource[l, k, x0], dataSource[l, k, j], dataSource[l, k, x1], dataSource[l, k, x2], dx, dx2, dx3);
					float rowt2 = KernelBicubicInterpolationGetCubic32(dataSource[l, y1, x0], dataSource[l, y1, j], dataSource[l, y1, x1], dataSource[l, y1, x2], dx, dx2, dx3);
					float rowt3 = KernelBicubicInterpolationGetCubic32(dataSource[l, y2, x0], dataSource[l, y2, j], dataSource[l, y2, x1], dataSource[l, y2, x2], dx, dx2, dx3);

					// Clamped to 0..65535 before the ushort cast.
					dataTarget[l, ptrY, ptrX] = (ushort)GMath.Round(GMath.Min(GMath.Max(KernelBicubicInterpolationGetCubic32(rowt0, rowt1, rowt2, rowt3, dy, dy2, dy3), 0F), 0xFFFF));
				}
			}
		}

		/// <summary>
		/// Interpolates an image.
		/// </summary>
		/// <param name="thread">The thread.</param>
		/// <param name="dataSource">The data source.</param>
		/// <param name="dataTarget">The data target.</param>
		/// <param name="dataCoords">The data coords.</param>
		[Cudafy]
		public static void KernelBicubicInterpolationInterpolateImage32(GThread thread, float[, ,] dataSource, float[, ,] dataTarget, float[, ,] dataCoords)
		{
			int ptrX = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			int ptrY = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

			if ((ptrX < dataTarget.GetLength(0x2)) && (ptrY < dataTarget.GetLength(0x1)))
			{
				float coordX = dataCoords[0x0, ptrY, ptrX];
				float coordY = dataCoords[0x1, ptrY, ptrX];

				float dataCoordsZ = dataCoords[0x2, ptrY, ptrX];

				int boundX = dataSource.GetLength(0x2) - 0x1;
				int boundY = dataSource.GetLength(0x1) - 0x1;

				if ((dataCoordsZ == 0.0F) || (coordX < 0.0F) || (coordX > boundX) || (coordY < 0.0F) || (coordY > boundY))
				{
					return;
				}

				int j = (int)GMath.Floor(coordX);
				int k = (int)GMath.Floor(coordY);

				float dx = coordX - (float)j;
				float dx2 = dx * dx;
				float dx3 = dx2 * dx;

				float dy = coordY - (float)k;
				float dy2 = dy * dy;
				float dy3 = dy2 * dy;

				int x0 = System.Math.Max(j - 0x1, 0x0);
				int x1 = System.Math.Min(j + 0x1, boundX);
				int x2 = System.Math.Min(j + 0x2, boundX);

				int y0 = System.Math.Max(k - 0x1, 0x0);
				int y1 = System.Math.Min(k + 0x1, boundY);
				int y2 = System.Math.Min(k + 0x2, boundY);

				int planes = dataSource.GetLength(0x0);

				for (int l = 0x0; l < planes; l++)
				{
					float rowt0 = KernelBicubicInterpolationGetCubic32(dataSource[l, y0, x0], dataSource[l, y0, j], dataSource[l, y0, x1], dataSource[l, y0, x2], dx, dx2, dx3);
					float rowt1 = KernelBicubicInterpolationGetCubic32(dataSource[l, k, x0], dataSource[l, k, j], dataSource[l, k, x1], dataSource[l, k, x2], dx, dx2, dx3);
					float rowt2 = KernelBicubicInterpolationGetCubic32(dataSource[l, y1, x0], dataSource[l, y1, j], dataSource[l, y1, x1], dataSource[l, y1, x2], dx, dx2, dx3);
					float rowt3 = KernelBicubicInterpolationGetCubic32(dataSource[l, y2, x0], dataSource[l, y2, j], dataSource[l, y2, x1], dataSource[l, y2, x2], dx, dx2, dx3);

					// 32-bit float data is clamped to the 0..1 range on the device, whereas the
					// per-pixel GetPixel32 for floats does no clamping.
					dataTarget[l, ptrY, ptrX] = GMath.Min(GMath.Max(KernelBicubicInterpolationGetCubic32(rowt0, rowt1, rowt2, rowt3, dy, dy2, dy3), 0F), 1F);
				}
			}
		}

		/// <summary>
		/// Gets interpolated value along a polynomial.
		/// </summary>
		/// <param name="c0">The c0.</param>
		/// <param name="c1">The c1.</param>
		/// <param name="c2">The c2.</param>
		/// <param name="c3">The c3.</param>
		/// <param name="d1">The d1.</param>
		/// <param name="d2">The d2.</param>
		/// <param name="d3">The d3.</param>
		/// <returns>
		/// The interpolated value.
		/// </returns>
		[Cudafy]
		public static float KernelBicubicInterpolationGetCubic32(float c0, float c1, float c2, float c3, float d1, float d2, float d3)
		{
			// Same cubic as GetCubic, in single precision for the kernels, with c1 as the sample
			// at offset 0 and d1..d3 as the powers of the fraction. The float constants round 1/3
			// and 1/6, so results can differ from the double version in the last bits.
			return c1 + (-0.33333334F * (c0 - c1) + (c2 - c1) - 0.16666667F * (c3 - c1)) * d1 + (0.5F * (c0 - c1) + 0.5F * (c2 - c1)) * d2 + (-0.16666667F * (c0 - c1) - 0.5F * (c2 - c1) + 0.16666667F * (c3 - c1)) * d3;
		}

		#endregion
	}
}
