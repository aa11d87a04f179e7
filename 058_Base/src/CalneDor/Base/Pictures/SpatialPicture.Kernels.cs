/*
 * GPU kernels for SpatialPicture, marked for Cudafy translation, that work on pixel arrays laid
 * out as [depth, height, width], where depth is the number of planes. Most kernels give each
 * thread one (x, y) pixel from its block and thread indices and loop over every plane at that
 * position. The column-sum kernels instead give each thread one column. The operations are
 * per-pixel division by a divisor plane, box-average downsampling, masked copying between offset
 * regions, translation with zero fill, column sums and a shared-memory tiled transpose. The host
 * must launch a grid that covers the relevant output extent and supply arrays whose sizes match
 * the indexing described at each kernel.
 */
using Cudafy;
using Cudafy.Host;
using System.Numerics;

namespace CalneDor.Base.Pictures
{
	public partial class SpatialPicture : Picture, ICacheablePicture
	{
		/// <summary>
		/// Divides every plane of dataInput by a divisor taken from dataDiv and writes the
		/// quotients to dataOutput at the same position. dataOutput and dataDiv must be at least as
		/// large as dataInput in height and width.
		/// </summary>
		[Cudafy]
		public static void KernelSpatialPictureDivide32(GThread thread, float[,,] dataInput, float[,,] dataOutput, float[,,] dataDiv)
		{
			// x indexes columns and y indexes rows, which matches the [depth, height, width]
			// layout used by every kernel in this class.
			int ix = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			int iy = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

			int depth = dataInput.GetLength(0);
			int width = dataInput.GetLength(2);
			int height = dataInput.GetLength(1);

			// The grid is usually rounded up to whole blocks, so threads that fall past the right
			// or bottom edge exit without touching memory.
			if (ix >= width || iy >= height)
				return;

			// Only plane 0 of dataDiv is read, so one divisor is shared by all planes of the
			// pixel.
			float div = dataDiv[0, iy, ix];

			// A zero divisor writes 0 to all planes instead of producing infinity or NaN. For
			// example, input 6 with divisor 3 gives 2, and input 6 with divisor 0 gives 0.
			if (div != 0f)
				for (int d = 0; d < depth; d++)
					dataOutput[d, iy, ix] = dataInput[d, iy, ix] / div;
			else
				for (int d = 0; d < depth; d++)
					dataOutput[d, iy, ix] = 0;
		}

		/// <summary>
		/// Averages each sx by sy block of dataSource into one dataTarget pixel. The grid covers
		/// the target size, and the source must be at least width*sx columns by height*sy rows.
		/// </summary>
		[Cudafy]
		public static void KernelSpatialPictureDownsample8(GThread thread, byte[,,] dataSource, byte[,,] dataTarget, int[] samplingFactor)
		{
			int ix = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			int iy = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

			int depth = dataTarget.GetLength(0);
			int width = dataTarget.GetLength(2);
			int height = dataTarget.GetLength(1);

			if (ix >= width || iy >= height)
				return;

			// samplingFactor[0] is the horizontal block size and samplingFactor[1] is the vertical
			// block size. Both must be positive, because their product is the divisor.
			int sx = samplingFactor[0];
			int sy = samplingFactor[1];

			// This is the top-left corner of the source block for this target pixel. With sx = sy
			// = 2, target (3, 1) reads source columns 6–7 of rows 2–3.
			int targetX = ix * sx;
			int targetY = iy * sy;

			for (int d = 0; d < depth; d++)
			{
				int sum = 0;

				for (int j = 0; j < sy; j++)
					for (int i = 0; i < sx; i++)
					{
						sum += dataSource[d, targetY + j, targetX + i];
					}

				// The sum is truncated by integer division. For example, the block 10, 11, 12, 13
				// sums to 46, and 46 / 4 gives 11.
				dataTarget[d, iy, ix] = (byte)(sum / (sx * sy));
			}
		}

		/// <summary>
		/// Works the same as the 8-bit downsample, using 16-bit samples with an int accumulator and
		/// truncating division.
		/// </summary>
		[Cudafy]
		public static void KernelSpatialPictureDownsample16(GThread thread, ushort[,,] dataSource, ushort[,,] dataTarget, int[] samplingFactor)
		{
			int ix = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			int iy = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

			int depth = dataTarget.GetLength(0);
			int width = dataTarget.GetLength(2);
			int height = dataTarget.GetLength(1);

			if (ix >= width || iy >= height)
				return;

			int sx = samplingFactor[0];
			int sy = samplingFactor[1];

			int targetX = ix * sx;
			int targetY = iy * sy;

			for (int d = 0; d < depth; d++)
			{
				int sum = 0;

				for (int j = 0; j < sy; j++)
					for (int i = 0; i < sx; i++)
					{
						sum += dataSource[d, targetY + j, targetX + i];
					}

				dataTarget[d, iy, ix] = (ushort)(sum / (sx * sy));
			}
		}

		/// <summary>
		/// Float version of the downsample, in which the average keeps its fraction.
		/// </summary>
		[Cudafy]
		public static void KernelSpatialPictureDownsample32(GThread thread, float[,,] dataSource, float[,,] dataTarget, int[] samplingFactor)
		{
			int ix = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			int iy = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

			int depth = dataTarget.GetLength(0);
			int width = dataTarget.GetLength(2);
			int height = dataTarget.GetLength(1);

			if (ix >= width || iy >= height)
				return;

			int sx = samplingFactor[0];
			int sy = samplingFactor[1];

			int targetX = ix * sx;
			int targetY = iy * sy;

			for (int d = 0; d < depth; d++)
			{
				float sum = 0f;

				for (int j = 0; j < sy; j++)
					for (int i = 0; i < sx; i++)
					{
						sum += dataSource[d, targetY + j, targetX + i];
					}

				// sx * sy is computed as an int and then promoted, so 46 / 4 gives 11.5 here.
				dataTarget[d, iy, ix] = sum / (sx * sy);
			}
		}

		/// <summary>
		/// Copies a rectangle from dataSource to dataTarget, keeping a pixel only where its mask
		/// equals maskValue[0]. bounds[0] and bounds[1] offset the source x and y, bounds[2] and
		/// bounds[3] are the inclusive maximum source x and y, and bounds[4] and bounds[5] offset
		/// the target x and y.
		/// </summary>
		[Cudafy]
		public static void KernelSpatialPictureMask8_8(GThread thread, byte[,,] dataSource, byte[,,] dataTarget, byte[,,] dataMask, byte[] maskValue, int[] bounds)
		{
			int targetX = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			int sourceX = targetX + bounds[0];

			int targetY = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			int sourceY = targetY + bounds[1];
			// The limit is inclusive because the test uses > rather than >=. With bounds[0] = 10
			// and bounds[2] = 19, thread x values 0–9 run and cover source columns 10–19.
			if (sourceX > bounds[2] || sourceY > bounds[3])
				return;

			// The target offset is added only after the bounds test, so the test always works in
			// source coordinates.
			targetX += bounds[4];
			targetY += bounds[5];

			int depth = dataSource.GetLength(0);

			// The mask is read from plane 0 at the source position, and that single decision
			// applies to every plane. For float masks the comparison is exact equality.
			bool writingZeros = dataMask[0, sourceY, sourceX] != maskValue[0];

			for (int d = 0; d < depth; d++)
				if (!writingZeros)
					dataTarget[d, targetY, targetX] = dataSource[d, sourceY, sourceX];
				else
					dataTarget[d, targetY, targetX] = 0;
		}

		/// <summary>
		/// Same masked copy as the 8-bit version, with 8-bit pixels and a 16-bit mask.
		/// </summary>
		[Cudafy]
		public static void KernelSpatialPictureMask8_16(GThread thread, byte[,,] dataSource, byte[,,] dataTarget, ushort[,,] dataMask, ushort[] maskValue, int[] bounds)
		{
			int targetX = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			int sourceX = targetX + bounds[0];

			int targetY = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			int sourceY = targetY + bounds[1];
			if (sourceX > bounds[2] || sourceY > bounds[3])
				return;

			targetX += bounds[4];
			targetY += bounds[5];

			int depth = dataSource.GetLength(0);

			bool writingZeros = dataMask[0, sourceY, sourceX] != maskValue[0];

			for (int d = 0; d < depth; d++)
				if (!writingZeros)
					dataTarget[d, targetY, targetX] = dataSource[d, sourceY, sourceX];
				else
					dataTarget[d, targetY, targetX] = 0;
		}

		/// <summary>
		/// Same masked copy, with 8-bit pixels and a float mask compared for exact equality.
		/// </summary>
		[Cudafy]
		public static void KernelSpatialPictureMask8_32(GThread thread, byte[,,] dataSource, byte[,,] dataTarget, float[,,] dataMask, float[] maskValue, int[] bounds)
		{
			int targetX = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			int sourceX = targetX + bounds[0];

			int targetY = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			int sourceY = targetY + bounds[1];
			if (sourceX > bounds[2] || sourceY > bounds[3])
				return;

			targetX += bounds[4];
			targetY += bounds[5];

			int depth = dataSource.GetLength(0);

			bool writingZeros = dataMask[0, sourceY, sourceX] != maskValue[0];

			for (int d = 0; d < depth; d++)
				if (!writingZeros)
					dataTarget[d, targetY, targetX] = dataSource[d, sourceY, sourceX];
				else
					dataTarget[d, targetY, targetX] = 0;
		}

		/// <summary>
		/// Same masked copy, with 16-bit pixels and an 8-bit mask.
		/// </summary>
		[Cudafy]
		public static void KernelSpatialPictureMask16_8(GThread thread, ushort[,,] dataSource, ushort[,,] dataTarget, byte[,,] dataMask, byte[] maskValue, int[] bounds)
		{
			int targetX = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			int sourceX = targetX + bounds[0];

			int targetY = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			int sourceY = targetY + bounds[1];
			if (sourceX > bounds[2] || sourceY > bounds[3])
				return;

			targetX += bounds[4];
			targetY += bounds[5];

			int depth = dataSource.GetLength(0);

			bool writingZeros = dataMask[0, sourceY, sourceX] != maskValue[0];

			for (int d = 0; d < depth; d++)
				if (!writingZeros)
					dataTarget[d, targetY, targetX] = dataSource[d, sourceY, sourceX];
				else
					dataTarget[d, targetY, targetX] = 0;
		}

		/// <summary>
		/// Same masked copy, with 16-bit pixels and mask.
		/// </summary>
		[Cudafy]
		public static void KernelSpatialPictureMask16_16(GThread thread, ushort[,,] dataSource, ushort[,,] dataTarget, ushort[,,] dataMask, ushort[] maskValue, int[] bounds)
		{
			int targetX = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			int sourceX = targetX + bounds[0];

			int targetY = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			int sourceY = targetY + bounds[1];
			if (sourceX > bounds[2] || sourceY > bounds[3])
				return;

			targetX += bounds[4];
			targetY += bounds[5];

			int depth = dataSource.GetLength(0);

			bool writingZeros = dataMask[0, sourceY, sourceX] != maskValue[0];

			for (int d = 0; d < depth; d++)
				if (!writingZeros)
					dataTarget[d, targetY, targetX] = dataSource[d, sourceY, sourceX];
				else
					dataTarget[d, targetY, targetX] = 0;
		}

		/// <summary>
		/// Same masked copy, with 16-bit pixels and a float mask.
		/// </summary>
		[Cudafy]
		public static void KernelSpatialPictureMask16_32(GThread thread, ushort[,,] dataSource, ushort[,,] dataTarget, float[,,] dataMask, float[] maskValue, int[] bounds)
		{
			int targetX = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			int sourceX = targetX + bounds[0];

			int targetY = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			int sourceY = targetY + bounds[1];
			if (sourceX > bounds[2] || sourceY > bounds[3])
				return;

			targetX += bounds[4];
			targetY += bounds[5];

			int depth = dataSource.GetLength(0);

			bool writingZeros = dataMask[0, sourceY, sourceX] != maskValue[0];

			for (int d = 0; d < depth; d++)
				if (!writingZeros)
					dataTarget[d, targetY, targetX] = dataSource[d, sourceY, sourceX];
				else
					dataTarget[d, targetY, targetX] = 0;
		}

		/// <summary>
		/// Same masked copy, with float pixels and an 8-bit mask.
		/// </summary>
		[Cudafy]
		public static void KernelSpatialPictureMask32_8(GThread thread, float[,,] dataSource, float[,,] dataTarget, byte[,,] dataMask, byte[] maskValue, int[] bounds)
		{
			int targetX = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			int sourceX = targetX + bounds[0];

			int targetY = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			int sourceY = targetY + bounds[1];
			if (sourceX > bounds[2] || sourceY > bounds[3])
				return;

			targetX += bounds[4];
			targetY += bounds[5];

			int depth = dataSource.GetLength(0);

			bool writingZeros = dataMask[0, sourceY, sourceX] != maskValue[0];

			for (int d = 0; d < depth; d++)
				if (!writingZeros)
					dataTarget[d, targetY, targetX] = dataSource[d, sourceY, sourceX];
				else
					dataTarget[d, targetY, targetX] = 0;
		}

		/// <summary>
		/// Same masked copy, with float pixels and a 16-bit mask.
		/// </summary>
		[Cudafy]
		public static void KernelSpatialPictureMask32_16(GThread thread, float[,,] dataSource, float[,,] dataTarget, ushort[,,] dataMask, ushort[] maskValue, int[] bounds)
		{
			int targetX = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			int sourceX = targetX + bounds[0];

			int targetY = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			int sourceY = targetY + bounds[1];
			if (sourceX > bounds[2] || sourceY > bounds[3])
				return;

			targetX += bounds[4];
			targetY += bounds[5];

			int depth = dataSource.GetLength(0);

			bool writingZeros = dataMask[0, sourceY, sourceX] != maskValue[0];

			for (int d = 0; d < depth; d++)
				if (!writingZeros)
					dataTarget[d, targetY, targetX] = dataSource[d, sourceY, sourceX];
				else
					dataTarget[d, targetY, targetX] = 0;
		}

		/// <summary>
		/// Same masked copy, with float pixels and mask.
		/// </summary>
		[Cudafy]
		public static void KernelSpatialPictureMask32_32(GThread thread, float[,,] dataSource, float[,,] dataTarget, float[,,] dataMask, float[] maskValue, int[] bounds)
		{
			int targetX = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			int sourceX = targetX + bounds[0];

			int targetY = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
			int sourceY = targetY + bounds[1];
			if (sourceX > bounds[2] || sourceY > bounds[3])
				return;

			targetX += bounds[4];
			targetY += bounds[5];

			int depth = dataSource.GetLength(0);

			bool writingZeros = dataMask[0, sourceY, sourceX] != maskValue[0];

			for (int d = 0; d < depth; d++)
				if (!writingZeros)
					dataTarget[d, targetY, targetX] = dataSource[d, sourceY, sourceX];
				else
					dataTarget[d, targetY, targetX] = 0;
		}

		/// <summary>
		/// Translates the image by shift[0] columns and shift[1] rows. Output positions whose
		/// source falls outside the image are filled with zeros.
		/// </summary>
		[Cudafy]
		public static void KernelSpatialPictureShift8(GThread thread, byte[,,] dataInput, byte[,,] dataOutput, int[] shift)
		{
			int ix = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			int iy = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

			int depth = dataOutput.GetLength(0);
			int width = dataOutput.GetLength(2);
			int height = dataOutput.GetLength(1);

			if (ix >= width || iy >= height)
				return;

			// Each output pixel pulls from its source instead of pushing to a destination, so
			// every output pixel is written exactly once. With shift = {2, 0}, output x = 5 reads
			// input x = 3, and output x = 0 or 1 becomes 0.
			int shiftedX = ix - shift[0];
			int shiftedY = iy - shift[1];

			// The test uses the output's width and height, so dataInput is read as if it had the
			// same size as dataOutput.
			if (shiftedX < 0 || shiftedX >= width || shiftedY < 0 || shiftedY >= height)
			{
				// zeroing
				for (int d = 0; d < depth; d++)
					dataOutput[d, iy, ix] = 0;
			}
			else
			{
				for (int d = 0; d < depth; d++)
					dataOutput[d, iy, ix] = dataInput[d, shiftedY, shiftedX];
			}
		}

		/// <summary>
		/// 16-bit version of the shift, with identical indexing and zero fill.
		/// </summary>
		[Cudafy]
		public static void KernelSpatialPictureShift16(GThread thread, ushort[,,] dataInput, ushort[,,] dataOutput, int[] shift)
		{
			int ix = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			int iy = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

			int depth = dataOutput.GetLength(0);
			int width = dataOutput.GetLength(2);
			int height = dataOutput.GetLength(1);

			if (ix >= width || iy >= height)
				return;

			int shiftedX = ix - shift[0];
			int shiftedY = iy - shift[1];

			if (shiftedX < 0 || shiftedX >= width || shiftedY < 0 || shiftedY >= height)
			{
				// zeroing
				for (int d = 0; d < depth; d++)
					dataOutput[d, iy, ix] = 0;
			}
			else
			{
				for (int d = 0; d < depth; d++)
					dataOutput[d, iy, ix] = dataInput[d, shiftedY, shiftedX];
			}
		}

		/// <summary>
		/// Float version of the shift.
		/// </summary>
		[Cudafy]
		public static void KernelSpatialPictureShift32(GThread thread, float[,,] dataInput, float[,,] dataOutput, int[] shift)
		{
			int ix = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
			int iy = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;

			int depth = dataOutput.GetLength(0);
			int width = dataOutput.GetLength(2);
			int height = dataOutput.GetLength(1);

			if (ix >= width || iy >= height)
				return;

			int shiftedX = ix - shift[0];
			int shiftedY = iy - shift[1];

			if (shiftedX < 0 || shiftedX >= width || shiftedY < 0 || shiftedY >= height)
			{
				// zeroing
				for (int d = 0; d < depth; d++)
					dataOutput[d, iy, ix] = 0f;
			}
			else
			{
				for (int d = 0; d < depth; d++)
					dataOutput[d, iy, ix] = dataInput[d, shiftedY, shiftedX];
			}
		}

		/// <summary>
		/// Sums each column over all rows, separately for each plane, and writes the result to
		/// sumColumns[d, x]. sumColumns must be at least depth by width.
		/// </summary>
		[Cudafy]
		public static void KernelSpatialPictureSum8(GThread thread, byte[,,] data, int[,] sumColumns)
		{
			int targetX = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;

			int depth = data.GetLength(0);
			int width = data.GetLength(2);
			int height = data.GetLength(1);

			// Only the x thread index is used, so the launch is effectively one-dimensional over
			// columns. Any y threads would repeat the same work.
			if (targetX >= width)
				return;

			for (int d = 0; d < depth; d++)
			{
				int targetYSum = 0;

				// Each thread walks a whole column serially, so the cost per thread grows with the
				// image height.
				for (int sourceY = 0; sourceY < height; sourceY++)
					targetYSum += data[d, sourceY, targetX];

				sumColumns[d, targetX] = targetYSum;
			}
		}

		[Cudafy]
		public static void KernelSpatialPictureSum16(GThread thread, ushort[,,] data, int[,] sumColumns)
		{
			int targetX = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;

			int depth = data.GetLength(0);
			int width = data.GetLength(2);
			int height = data.GetLength(1);

			if (targetX >= width)
				return;

			for (int d = 0; d < depth; d++)
			{
				int targetYSum = 0;

				for (int sourceY = 0; sourceY < height; sourceY++)
					targetYSum += data[d, sourceY, targetX];

				sumColumns[d, targetX] = targetYSum;
			}
		}

		/// <summary>
		/// Float version of the column sum, which accumulates in float.
		/// </summary>
		[Cudafy]
		public static void KernelSpatialPictureSum32(GThread thread, float[,,] data, float[,] sumColumns)
		{
			int targetX = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;

			int depth = data.GetLength(0);
			int width = data.GetLength(2);
			int height = data.GetLength(1);

			if (targetX >= width)
				return;

			for (int d = 0; d < depth; d++)
			{
				float targetYSum = 0;

				for (int sourceY = 0; sourceY < height; sourceY++)
					targetYSum += data[d, sourceY, targetX];

				sumColumns[d, targetX] = targetYSum;
			}
		}

		/// <summary>
		/// Transposes every plane so that dataOutput[d, x, y] = dataInput[d, y, x]. dataOutput must
		/// be shaped [depth, width, height]. Each block stages a tile in shared memory so that both
		/// the read and the write move along rows.
		/// </summary>
		[Cudafy]
		public static void KernelSpatialPictureTranspose8(GThread thread, byte[,,] dataInput, byte[,,] dataOutput)
		{
			// The extra column (17 instead of 16) is the usual padding that keeps the transposed
			// read of a tile column out of shared-memory bank conflicts. Threads index the tile
			// with both threadIdx.x and threadIdx.y, so each block dimension must be at most 16.
			byte[,] tile = thread.AllocateShared<byte>(ResourceStrings.a(28695), 16, 17);

			int width = dataInput.GetLength(2);
			int height = dataInput.GetLength(1);

			int ix = thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x;
			int iy = thread.threadIdx.y + thread.blockIdx.y * thread.blockDim.y;

			int depth = dataInput.GetLength(0);

			// Out-of-range threads do not return early, because every thread in the block must
			// reach each SyncThreads call. They only skip the loads and stores instead.
			for (int d = 0; d < depth; d++)
			{
				// reading a tile part of (d, iy, ix) source array element into shared memory
				if ((ix < width) && (iy < height))
					tile[thread.threadIdx.y, thread.threadIdx.x] = dataInput[d, iy, ix];

				// Ensures the whole tile is loaded before any thread reads an element written by
				// another thread.
				thread.SyncThreads();

				// defining indices in transposed array
				int ix1 = thread.threadIdx.x + thread.blockIdx.y * thread.blockDim.x;
				int iy1 = thread.threadIdx.y + thread.blockIdx.x * thread.blockDim.y;

				// The block indices are swapped, so block (bx, by) writes the mirrored output
				// tile. Reusing blockDim.x and blockDim.y this way assumes square blocks. Each
				// thread reads the tile with its indices swapped and writes row iy1, column ix1 of
				// the output.
				if ((ix1 < height) && (iy1 < width))
					dataOutput[d, iy1, ix1] = tile[thread.threadIdx.x, thread.threadIdx.y];

				// Stops the next plane's loads from overwriting the tile while other threads are
				// still reading the current plane.
				thread.SyncThreads();
			}
		}

		/// <summary>
		/// 16-bit version of the tiled transpose, with the same tile shape, block-size limits and
		/// two synchronizations per plane.
		/// </summary>
		[Cudafy]
		public static void KernelSpatialPictureTranspose16(GThread thread, ushort[,,] dataInput, ushort[,,] dataOutput)
		{
			ushort[,] tile = thread.AllocateShared<ushort>(ResourceStrings.a(28695), 16, 17);

			int width = dataInput.GetLength(2);
			int height = dataInput.GetLength(1);

			int ix = thread.threadIdx.x + thread.blockIdx.x * thread.blockDim.x;
			int iy = thread.threadIdx.y + thread.blockIdx.y * thread.blockDim.y;

			int depth = dataInput.GetLength(0);

			for (int d = 0; d < depth; d++)
			{
				// reading a tile part of (d, iy, ix) source array element into shared memory
				if ((ix < width) && (iy < height))
					tile[thread.threadIdx.y, thread.threadIdx.x] = dataInput[d, iy, ix];

				thread.SyncThreads();

				// defining indices in transposed array
				int ix1 = thread.threadIdx.x + thread.blockIdx.y * thread.blockDim.x;
				int iy1 = thread.threadIdx.y + thread.blockIdx.x * thread.blockDim.y;

				if ((ix1 < height) && (iy1 < width))
					dataOutput[d, iy1, ix1] = tile[thread.threadIdx.x, thread.threadIdx.y];

				thread.SyncThreads();
			}
		}
	}
}
