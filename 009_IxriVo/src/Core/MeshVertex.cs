using System.Numerics;
using System.Runtime.InteropServices;

namespace IxriVo.Core;

/// <summary>
/// Vertice della mesh come sta nel vertex buffer e nella cache binaria: posizione, normale, UV
/// (3 + 3 + 2 float = 32 byte).
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 4)]
public struct MeshVertex
{
    public const int SizeInBytes = 32;

    public Vector3 Position;
    public Vector3 Normal;
    public Vector2 UV;
}
