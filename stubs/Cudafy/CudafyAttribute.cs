// Stand-in for Cudafy's [Cudafy] attribute, which marks a method as a GPU kernel for translation.
// Here nothing is translated; the attribute only marks the kernels.
using System;

namespace Cudafy
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Struct | AttributeTargets.Field | AttributeTargets.Class)]
    public sealed class CudafyAttribute : Attribute
    {
    }
}
