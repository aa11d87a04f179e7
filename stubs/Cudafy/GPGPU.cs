// Stand-in for Cudafy's GPGPU device handle. There is no CUDA/OpenCL device here: no GPGPU is
// ever handed out (the GPU provider reports no device), and every device operation refuses.
using System;

namespace Cudafy.Host
{
    public abstract class GPGPU : IDisposable
    {
        private static Exception NoDevice()
        {
            return new NotSupportedException("No GPU device is available.");
        }

        public int DeviceId { get; protected set; }

        public void Launch(dim3 gridSize, dim3 blockSize, Delegate kernel, params object[] arguments) { throw NoDevice(); }
        public void Launch<T1>(dim3 gridSize, dim3 blockSize, Action<GThread, T1> kernel, T1 t1) { throw NoDevice(); }
        public void Launch<T1, T2>(dim3 gridSize, dim3 blockSize, Action<GThread, T1, T2> kernel, T1 t1, T2 t2) { throw NoDevice(); }
        public void Launch<T1, T2, T3>(dim3 gridSize, dim3 blockSize, Action<GThread, T1, T2, T3> kernel, T1 t1, T2 t2, T3 t3) { throw NoDevice(); }

        public T[] Allocate<T>(int x) { throw NoDevice(); }
        public T[,] Allocate<T>(int x, int y) { throw NoDevice(); }
        public T[,,] Allocate<T>(int x, int y, int z) { throw NoDevice(); }
        public T[] Allocate<T>(T[] hostArray) { throw NoDevice(); }
        public T[,] Allocate<T>(T[,] hostArray) { throw NoDevice(); }
        public T[,,] Allocate<T>(T[,,] hostArray) { throw NoDevice(); }

        public T[] CopyToDevice<T>(T[] hostArray) { throw NoDevice(); }
        public T[,] CopyToDevice<T>(T[,] hostArray) { throw NoDevice(); }
        public T[,,] CopyToDevice<T>(T[,,] hostArray) { throw NoDevice(); }
        public void CopyToDevice<T>(T[] hostArray, T[] devArray) { throw NoDevice(); }
        public void CopyToDevice<T>(T[,] hostArray, T[,] devArray) { throw NoDevice(); }
        public void CopyToDevice<T>(T[,,] hostArray, T[,,] devArray) { throw NoDevice(); }

        public void CopyFromDevice<T>(T[] devArray, T[] hostArray) { throw NoDevice(); }
        public void CopyFromDevice<T>(T[,] devArray, T[,] hostArray) { throw NoDevice(); }
        public void CopyFromDevice<T>(T[,,] devArray, T[,,] hostArray) { throw NoDevice(); }
        public void CopyFromDevice<T>(T[] devArray, int devOffset, T[] hostArray, int hostOffset, int count) { throw NoDevice(); }

        public void CopyOnDevice<T>(T[] srcDevArray, int srcOffset, T[] dstDevArray, int dstOffset, int count) { throw NoDevice(); }
        public void CopyOnDevice<T>(T[,] srcDevArray, int srcOffset, T[,] dstDevArray, int dstOffset, int count) { throw NoDevice(); }
        public void CopyOnDevice<T>(T[,,] srcDevArray, int srcOffset, T[,,] dstDevArray, int dstOffset, int count) { throw NoDevice(); }

        public void CopyToConstantMemory<T>(T[] hostArray, T[] devArray) { throw NoDevice(); }

        public void Set<T>(T[] devArray) { throw NoDevice(); }
        public void Set<T>(T[,] devArray) { throw NoDevice(); }
        public void Set<T>(T[,,] devArray) { throw NoDevice(); }

        public void Free(object devArray) { throw NoDevice(); }

        public void Synchronize() { throw NoDevice(); }

        public virtual void Dispose()
        {
        }
    }
}
