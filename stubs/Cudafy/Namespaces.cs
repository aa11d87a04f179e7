// Stand-in for the remaining Cudafy namespaces that the kernels import (translator, types,
// atomics). No translation to CUDA happens here; these types only hold the namespaces.

namespace Cudafy.Translator
{
    /// <summary>Stand-in for the kernel translator: there is no device to translate for.</summary>
    public static class CudafyTranslator
    {
    }
}

namespace Cudafy.Types
{
    /// <summary>Stand-in for Cudafy's device types namespace.</summary>
    public static class CudafyTypes
    {
    }
}

namespace Cudafy.Atomics
{
    /// <summary>Stand-in for Cudafy's atomic operations namespace.</summary>
    public static class AtomicFunctions
    {
    }
}
