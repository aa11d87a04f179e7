// Stand-in for Cudafy's GThread (the thread handle a kernel receives) and its index types.
// Kernels only run on a device; there is none here, so nothing creates a GThread.
using System;

namespace Cudafy
{
    public sealed class GThread
    {
        public dim3 threadIdx;
        public dim3 blockIdx;
        public dim3 blockDim;
        public dim3 gridDim;

        public GThread(dim3 threadIdx, dim3 blockIdx, dim3 blockDim, dim3 gridDim)
        {
            this.threadIdx = threadIdx;
            this.blockIdx = blockIdx;
            this.blockDim = blockDim;
            this.gridDim = gridDim;
        }

        public void SyncThreads()
        {
        }

        public T[,] AllocateShared<T>(string varName, int x, int y)
        {
            return new T[x, y];
        }
    }

    /// <summary>A grid or block size (x, y, z).</summary>
    public struct dim3
    {
        public int x;
        public int y;
        public int z;

        public dim3(int x, int y = 1, int z = 1)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static implicit operator dim3(int x)
        {
            return new dim3(x);
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ", " + z + ")";
        }
    }
}
