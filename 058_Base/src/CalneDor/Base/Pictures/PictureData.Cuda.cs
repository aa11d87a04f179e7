/*
 * Holds GPU kernels that Cudafy translates for PictureData arrays laid out as [channel, row,
 * column]. There are three groups of kernels. Masked-clear kernels fill every channel of a pixel
 * with per-channel values wherever channel 0 of a mask matches one value. Column kernels run one
 * thread per column and write that column's minimum and maximum, largest absolute difference, or
 * sum of squared differences into one slot per column. Scale-offset kernels map each pixel through
 * a linear function and round and clamp the result to a fixed range. The kernels share no state,
 * and each thread writes only its own pixel or column slot, so no synchronization between threads
 * is needed.
 */
using System.Linq;
using Cudafy;

namespace CalneDor.Base.Pictures
{
    public sealed partial class PictureData
    {
        /// <summary>
        /// Fills int pixels whose ushort mask entry matches. values needs at least one entry per
        /// input channel. Only maskValue[0] and mask channel 0 are read. The mask must be at least
        /// as wide and tall as the input.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataClearMask16S_16(GThread thread, int[,,] dataInput, int[] values, ushort[,,] dataMask, ushort[] maskValue)
        {
            // Global column index for this thread. For example, blockDim.x 16, blockIdx.x 2 and
            // threadIdx.x 3 give column 35.
            int ax = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int ay = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
            // Dimension 0 is channels, 1 is rows and 2 is columns. These bounds come from the
            // input, not from the mask.
            int width = dataInput.GetLength(2);
            int height = dataInput.GetLength(1);

            // The grid is usually rounded up to whole blocks, so extra threads exit here. For
            // example, width 100 with 16-wide blocks needs 7 blocks, which is 112 threads, and the
            // last 12 return.
            if (ax >= width || ay >= height)
                return;

            // A single mask channel decides the pixel for all input channels at once.
            if (dataMask[0, ay, ax] != maskValue[0])
                return;

            // Every channel of a matching pixel is overwritten, each with its own entry from
            // values.
            for (int channel = 0; channel < dataInput.GetLength(0); channel++)
                dataInput[channel, ay, ax] = values[channel];
        }

        /// <summary>
        /// Same masked fill for int pixels, but the mask is float. The mask test is an exact float
        /// equality, so a mask value that differs only by rounding does not match.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataClearMask16S_32(GThread thread, int[,,] dataInput, int[] values, float[,,] dataMask, float[] maskValue)
        {
            int ax = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int ay = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
            int width = dataInput.GetLength(2);
            int height = dataInput.GetLength(1);

            if (ax >= width || ay >= height)
                return;

            // Exact comparison. A NaN mask entry or a NaN maskValue never matches, so that pixel
            // is left unchanged.
            if (dataMask[0, ay, ax] != maskValue[0])
                return;

            for (int channel = 0; channel < dataInput.GetLength(0); channel++)
                dataInput[channel, ay, ax] = values[channel];
        }

        /// <summary>
        /// Same masked fill for float pixels with a byte mask.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataClearMask32_8(GThread thread, float[,,] dataInput, float[] values, byte[,,] dataMask, byte[] maskValue)
        {
            int ax = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int ay = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
            int width = dataInput.GetLength(2);
            int height = dataInput.GetLength(1);

            if (ax >= width || ay >= height)
                return;

            if (dataMask[0, ay, ax] != maskValue[0])
                return;

            for (int channel = 0; channel < dataInput.GetLength(0); channel++)
                dataInput[channel, ay, ax] = values[channel];
        }

        /// <summary>
        /// Same masked fill for float pixels with a ushort mask.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataClearMask32_16(GThread thread, float[,,] dataInput, float[] values, ushort[,,] dataMask, ushort[] maskValue)
        {
            int ax = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int ay = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
            int width = dataInput.GetLength(2);
            int height = dataInput.GetLength(1);

            if (ax >= width || ay >= height)
                return;

            if (dataMask[0, ay, ax] != maskValue[0])
                return;

            for (int channel = 0; channel < dataInput.GetLength(0); channel++)
                dataInput[channel, ay, ax] = values[channel];
        }

        /// <summary>
        /// Same masked fill for float pixels with a float mask. As in the int/float variant, the
        /// match is exact float equality.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataClearMask32_32(GThread thread, float[,,] dataInput, float[] values, float[,,] dataMask, float[] maskValue)
        {
            int ax = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int ay = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
            int width = dataInput.GetLength(2);
            int height = dataInput.GetLength(1);

            if (ax >= width || ay >= height)
                return;

            if (dataMask[0, ay, ax] != maskValue[0])
                return;

            for (int channel = 0; channel < dataInput.GetLength(0); channel++)
                dataInput[channel, ay, ax] = values[channel];
        }

        /// <summary>
        /// Launched on a 1D grid with one thread per column. The minimum and maximum are taken over
        /// every channel and row of the column together, not per channel. minColumns and maxColumns
        /// must each have at least width entries.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataGetMinMaxColumn8(GThread thread, byte[,,] data, byte[] minColumns, byte[] maxColumns)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int width = data.GetLength(2);
            int height = data.GetLength(1);

            if (x >= width)
                return;

            // These sentinels are the byte extremes, so the first value read replaces them. With
            // zero rows or zero channels the column reports min 255 and max 0, which is a min
            // above the max.
            byte minValue = 255;
            byte maxValue = 0;

            for (int c = 0; c < data.GetLength(0); c++)
                for (int y = 0; y < height; y++)
                {
                    byte v = data[c, y, x];

                    if (v < minValue)
                        minValue = v;

                    if (v > maxValue)
                        maxValue = v;
                }

            minColumns[x] = minValue;
            maxColumns[x] = maxValue;
        }

        /// <summary>
        /// Signed variant on short data. It works the same way as the byte kernel, with short
        /// extremes as sentinels.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataGetMinMaxColumn8S(GThread thread, short[,,] data, short[] minColumns, short[] maxColumns)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int width = data.GetLength(2);
            int height = data.GetLength(1);

            if (x >= width)
                return;

            // With nothing to scan, the column reports min 32767 and max -32768.
            short minValue = 32767;
            short maxValue = -32768;

            for (int c = 0; c < data.GetLength(0); c++)
                for (int y = 0; y < height; y++)
                {
                    short v = data[c, y, x];

                    if (v < minValue)
                        minValue = v;

                    if (v > maxValue)
                        maxValue = v;
                }

            minColumns[x] = minValue;
            maxColumns[x] = maxValue;
        }

        /// <summary>
        /// ushort variant of the per-column min/max scan over all channels and rows.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataGetMinMaxColumn16(GThread thread, ushort[,,] data, ushort[] minColumns, ushort[] maxColumns)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int width = data.GetLength(2);
            int height = data.GetLength(1);

            if (x >= width)
                return;

            // With an empty column the sentinels 65535 and 0 are written unchanged.
            ushort minValue = 65535;
            ushort maxValue = 0;

            for (int c = 0; c < data.GetLength(0); c++)
                for (int y = 0; y < height; y++)
                {
                    ushort v = data[c, y, x];

                    if (v < minValue)
                        minValue = v;

                    if (v > maxValue)
                        maxValue = v;
                }

            minColumns[x] = minValue;
            maxColumns[x] = maxValue;
        }

        /// <summary>
        /// Variant on int data with int output slots. The sentinels are int.MaxValue and
        /// int.MinValue.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataGetMinMaxColumn16S(GThread thread, int[,,] data, int[] minColumns, int[] maxColumns)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int width = data.GetLength(2);
            int height = data.GetLength(1);

            if (x >= width)
                return;

            int minValue = int.MaxValue;
            int maxValue = int.MinValue;

            for (int c = 0; c < data.GetLength(0); c++)
                for (int y = 0; y < height; y++)
                {
                    int v = data[c, y, x];

                    if (v < minValue)
                        minValue = v;

                    if (v > maxValue)
                        maxValue = v;
                }

            minColumns[x] = minValue;
            maxColumns[x] = maxValue;
        }

        /// <summary>
        /// Float variant of the column min/max scan.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataGetMinMaxColumn32(GThread thread, float[,,] data, float[] minColumns, float[] maxColumns)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int width = data.GetLength(2);
            int height = data.GetLength(1);

            if (x >= width)
                return;

            // float.MinValue is the most negative finite float, not the smallest positive one.
            // Both comparisons are false for NaN, so NaN samples never change the result.
            float minValue = float.MaxValue;
            float maxValue = float.MinValue;

            for (int c = 0; c < data.GetLength(0); c++)
                for (int y = 0; y < height; y++)
                {
                    float v = data[c, y, x];

                    if (v < minValue)
                        minValue = v;

                    if (v > maxValue)
                        maxValue = v;
                }

            minColumns[x] = minValue;
            maxColumns[x] = maxValue;
        }

        /// <summary>
        /// One thread per column finds the largest absolute difference between the two arrays over
        /// every channel and row of that column. dataB must be at least as large as dataA in every
        /// dimension, and error needs width entries.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataGetMaximumErrorColumn8(GThread thread, byte[,,] dataA, byte[,,] dataB, float[] error)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int width = dataA.GetLength(2);
            int height = dataA.GetLength(1);

            if (x >= width)
                return;

            // Starting at 0 means identical columns, or a column with no rows or channels, report
            // 0.
            float result = 0;

            for (int c = 0; c < dataA.GetLength(0); c++)
                for (int y = 0; y < height; y++)
                {
                    // Both bytes are promoted to int before subtracting, so the difference does
                    // not wrap. For example, 10 - 250 gives -240 and the absolute value is 240.
                    float r = GMath.Abs(dataA[c, y, x] - dataB[c, y, x]);

                    if (r > result)
                        result = r;
                }

            error[x] = result;
        }

        /// <summary>
        /// short variant of the per-column maximum absolute difference. The output is still float.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataGetMaximumErrorColumn8S(GThread thread, short[,,] dataA, short[,,] dataB, float[] error)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int width = dataA.GetLength(2);
            int height = dataA.GetLength(1);

            if (x >= width)
                return;

            float result = 0;

            for (int c = 0; c < dataA.GetLength(0); c++)
                for (int y = 0; y < height; y++)
                {
                    // The shorts are promoted to int before subtracting. For example, -30000 -
                    // 30000 gives -60000, and the result is 60000.
                    float r = GMath.Abs(dataA[c, y, x] - dataB[c, y, x]);

                    if (r > result)
                        result = r;
                }

            error[x] = result;
        }

        /// <summary>
        /// ushort variant. The operands are promoted to int, so 0 - 65535 gives 65535 after Abs.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataGetMaximumErrorColumn16(GThread thread, ushort[,,] dataA, ushort[,,] dataB, float[] error)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int width = dataA.GetLength(2);
            int height = dataA.GetLength(1);

            if (x >= width)
                return;

            float result = 0;

            for (int c = 0; c < dataA.GetLength(0); c++)
                for (int y = 0; y < height; y++)
                {
                    float r = GMath.Abs(dataA[c, y, x] - dataB[c, y, x]);

                    if (r > result)
                        result = r;
                }

            error[x] = result;
        }

        /// <summary>
        /// int variant of the per-column maximum absolute difference. The subtraction is done in
        /// int before conversion to float.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataGetMaximumErrorColumn16S(GThread thread, int[,,] dataA, int[,,] dataB, float[] error)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int width = dataA.GetLength(2);
            int height = dataA.GetLength(1);

            if (x >= width)
                return;

            float result = 0;

            for (int c = 0; c < dataA.GetLength(0); c++)
                for (int y = 0; y < height; y++)
                {
                    float r = GMath.Abs(dataA[c, y, x] - dataB[c, y, x]);

                    if (r > result)
                        result = r;
                }

            error[x] = result;
        }

        /// <summary>
        /// Float variant. A NaN difference fails the comparison and leaves the running maximum
        /// unchanged.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataGetMaximumErrorColumn32(GThread thread, float[,,] dataA, float[,,] dataB, float[] error)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int width = dataA.GetLength(2);
            int height = dataA.GetLength(1);

            if (x >= width)
                return;

            float result = 0;

            for (int c = 0; c < dataA.GetLength(0); c++)
                for (int y = 0; y < height; y++)
                {
                    float r = GMath.Abs(dataA[c, y, x] - dataB[c, y, x]);

                    if (r > result)
                        result = r;
                }

            error[x] = result;
        }

        /// <summary>
        /// One thread per column sums the squared differences over every channel and row of that
        /// column. The sum is accumulated in a float per column, and error needs width entries.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataGetSquaredErrorColumn8(GThread thread, byte[,,] dataA, byte[,,] dataB, float[] error)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int width = dataA.GetLength(2);
            int height = dataA.GetLength(1);

            if (x >= width)
                return;

            float result = 0;

            for (int c = 0; c < dataA.GetLength(0); c++)
                for (int y = 0; y < height; y++)
                {
                    // The bytes are subtracted as ints and then converted to float, so 3 - 7 gives
                    // -4 and adds 16 to the sum.
                    float r = dataA[c, y, x] - dataB[c, y, x];
                    result += r * r;
                }

            error[x] = result;
        }

        /// <summary>
        /// short variant of the per-column sum of squared differences.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataGetSquaredErrorColumn8S(GThread thread, short[,,] dataA, short[,,] dataB, float[] error)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int width = dataA.GetLength(2);
            int height = dataA.GetLength(1);

            if (x >= width)
                return;

            float result = 0;

            for (int c = 0; c < dataA.GetLength(0); c++)
                for (int y = 0; y < height; y++)
                {
                    float r = dataA[c, y, x] - dataB[c, y, x];
                    result += r * r;
                }

            error[x] = result;
        }

        /// <summary>
        /// ushort variant. A single sample of 0 against 65535 adds 65535 squared, about 4.29e9, to
        /// the sum.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataGetSquaredErrorColumn16(GThread thread, ushort[,,] dataA, ushort[,,] dataB, float[] error)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int width = dataA.GetLength(2);
            int height = dataA.GetLength(1);

            if (x >= width)
                return;

            float result = 0;

            for (int c = 0; c < dataA.GetLength(0); c++)
                for (int y = 0; y < height; y++)
                {
                    float r = dataA[c, y, x] - dataB[c, y, x];
                    result += r * r;
                }

            error[x] = result;
        }

        /// <summary>
        /// int variant. Each difference is formed in int and then squared in float.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataGetSquaredErrorColumn16S(GThread thread, int[,,] dataA, int[,,] dataB, float[] error)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int width = dataA.GetLength(2);
            int height = dataA.GetLength(1);

            if (x >= width)
                return;

            float result = 0;

            for (int c = 0; c < dataA.GetLength(0); c++)
                for (int y = 0; y < height; y++)
                {
                    float r = dataA[c, y, x] - dataB[c, y, x];
                    result += r * r;
                }

            error[x] = result;
        }

        /// <summary>
        /// Float variant of the per-column sum of squared differences.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataGetSquaredErrorColumn32(GThread thread, float[,,] dataA, float[,,] dataB, float[] error)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int width = dataA.GetLength(2);
            int height = dataA.GetLength(1);

            if (x >= width)
                return;

            float result = 0;

            for (int c = 0; c < dataA.GetLength(0); c++)
                for (int y = 0; y < height; y++)
                {
                    float r = dataA[c, y, x] - dataB[c, y, x];
                    result += r * r;
                }

            error[x] = result;
        }

        /// <summary>
        /// Launched on a 2D grid with one thread per pixel. Each channel becomes round(value *
        /// parameters[0] + parameters[1]), clamped to 0..255. Each thread reads and writes only its
        /// own pixel, so passing the same array as input and output does not mix results between
        /// threads.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataScaleOffset8(GThread thread, byte[,,] dataInput, byte[,,] dataOutput, float[] parameters)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
            int width = dataInput.GetLength(2);
            int height = dataInput.GetLength(1);

            if (x >= width || y >= height)
                return;

            // c0 is the scale and c1 the offset. For example, with c0 1.5 and c1 -20, an input of
            // 100 gives 130 and an input of 200 gives 280, which clamps to 255.
            float c0 = parameters[0];
            float c1 = parameters[1];

            for (int c = 0; c < dataInput.GetLength(0); c++)
                dataOutput[c, y, x] = (byte)GMath.Min(GMath.Max(GMath.Round(dataInput[c, y, x] * c0 + c1), 0), 255);
        }

        /// <summary>
        /// Signed short variant. The output is clamped to -255..255 rather than the full short
        /// range, so -300 becomes -255.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataScaleOffset8S(GThread thread, short[,,] dataInput, short[,,] dataOutput, float[] parameters)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
            int width = dataInput.GetLength(2);
            int height = dataInput.GetLength(1);

            if (x >= width || y >= height)
                return;

            // For example, input 120 with scale 2 and offset 10 gives 250, which stays within
            // range and is stored unchanged.
            float c0 = parameters[0];
            float c1 = parameters[1];

            for (int c = 0; c < dataInput.GetLength(0); c++)
                dataOutput[c, y, x] = (short)GMath.Min(GMath.Max(GMath.Round(dataInput[c, y, x] * c0 + c1), -255), 255);
        }

        /// <summary>
        /// ushort variant. The result is clamped to 0..65535, the full ushort range, before the
        /// cast.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataScaleOffset16(GThread thread, ushort[,,] dataInput, ushort[,,] dataOutput, float[] parameters)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
            int width = dataInput.GetLength(2);
            int height = dataInput.GetLength(1);

            if (x >= width || y >= height)
                return;

            // For example, input 40000 with scale 2 and offset 0 gives 80000, which clamps to
            // 65535.
            float c0 = parameters[0];
            float c1 = parameters[1];

            for (int c = 0; c < dataInput.GetLength(0); c++)
                dataOutput[c, y, x] = (ushort)GMath.Min(GMath.Max(GMath.Round(dataInput[c, y, x] * c0 + c1), 0), 65535);
        }

        /// <summary>
        /// int variant. The result is clamped to -65535..65535 rather than the full int range,
        /// before the cast to int.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataScaleOffset16S(GThread thread, int[,,] dataInput, int[,,] dataOutput, float[] parameters)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
            int width = dataInput.GetLength(2);
            int height = dataInput.GetLength(1);

            if (x >= width || y >= height)
                return;

            // For example, input -50000 with scale 2 and offset 0 gives -100000, which clamps to
            // -65535.
            float c0 = parameters[0];
            float c1 = parameters[1];

            for (int c = 0; c < dataInput.GetLength(0); c++)
                dataOutput[c, y, x] = (int)GMath.Min(GMath.Max(GMath.Round(dataInput[c, y, x] * c0 + c1), -65535), 65535);
        }

        /// <summary>
        /// Float variant. It applies the same linear mapping with no rounding and no clamping, so
        /// out-of-range results and NaN pass through as computed.
        /// </summary>
        [Cudafy]
        public static void KernelPictureDataScaleOffset32(GThread thread, float[,,] dataInput, float[,,] dataOutput, float[] parameters)
        {
            int x = thread.threadIdx.x + thread.blockDim.x * thread.blockIdx.x;
            int y = thread.threadIdx.y + thread.blockDim.y * thread.blockIdx.y;
            int width = dataInput.GetLength(2);
            int height = dataInput.GetLength(1);

            if (x >= width || y >= height)
                return;

            // For example, input 0.5 with scale 4 and offset -1 gives exactly 1.
            float c0 = parameters[0];
            float c1 = parameters[1];

            for (int c = 0; c < dataInput.GetLength(0); c++)
                dataOutput[c, y, x] = dataInput[c, y, x] * c0 + c1;
        }
    }
}
