/*
 * Declares the managed bindings for Skp2One.dll: StdCall entry points with sequential structs and
 * enums whose field order and sizes must match the native side exactly. Loading, parsing and the
 * node, mesh and material queries return SUResult codes, while the per-mesh buffer calls return
 * nothing. Counts come back through ref ulong arguments, and bulk data is written into arrays the
 * caller allocates and passes in. A mesh record filled by GetMeshAt is handed back by ref to the
 * per-mesh face, vertex and index calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Numerics;

namespace ZenriTra.Class.AnpManagement.Sketchup
{
    public static class Skp2OneWrapper
    {
        public const string DLL_FILENAME = "Skp2One.dll";

        // Callback Definition
        public delegate void ProgressCallback(int nP);

        // Enums
        public enum SUResult
        {
            /// <summary>
            /// Members are numbered consecutively from zero, so the native integer result maps by
            /// position; inserting or reordering members would change the meaning of every later
            /// code.
            /// </summary>
            SU_ERROR_NONE = 0,
            SU_ERROR_NULL_POINTER_INPUT,
            SU_ERROR_INVALID_INPUT,
            SU_ERROR_NULL_POINTER_OUTPUT,
            SU_ERROR_INVALID_OUTPUT,
            SU_ERROR_OVERWRITE_VALID,
            SU_ERROR_GENERIC,
            SU_ERROR_SERIALIZATION,
            SU_ERROR_OUT_OF_RANGE,
            SU_ERROR_NO_DATA,
            SU_ERROR_INSUFFICIENT_SIZE,
            SU_ERROR_UNKNOWN_EXCEPTION,
            SU_ERROR_MODEL_INVALID,
            SU_ERROR_MODEL_VERSION,
            SU_ERROR_LAYER_LOCKED,
            SU_ERROR_DUPLICATE,
            SU_ERROR_PARTIAL_SUCCESS,
            SU_ERROR_UNSUPPORTED,
            SU_ERROR_INVALID_ARGUMENT,
            SU_ERROR_ENTITY_LOCKED,
            SU_ERROR_INVALID_OPERATION
        };

        public enum RenderType
        {
            Default,
            Transparent,
            Cutout
        };

        public enum ShaderType
        {
            Standard,
            StandardB2M,
            SpeedTree,
            Water,
            Grass,
            Terrain,
            Matte
        };

        public enum MatClass
        {
            Color,
            Generic,
            Brick,
            Concrete,
            Floor,
            Organic,
            Wood,
            Metal,
            Car,
            Transparent,
            Glass,
            Ceramic,
            Marble,
            Plastic,
            Fabric,
            Emissive,
            Tree,
            Terrain,
            Grass,
            Grass_T1,
            Grass_T2,
            Grass_T3,
            Grass_T4,
            Grass_T5,
            Grass_T6,
            Grass_T7,
            Grass_T8,
            Grass_T9,
            Grass_T10,
            Water,
            Water_Pool,
            Water_River,
            Water_Lake,
            Water_Sea,
            Water_Ocean,
            Matte
        };

        // Structs
        public struct color
        {
            public byte r, g, b, a;

            /// <summary>
            /// Scales each 0–255 byte to a 0–1 float, e.g. r = 255 gives 1.0 and r = 128 gives
            /// about 0.502.
            /// </summary>
            public Color GetCol()
            {
                return new Color(r / 255.0f, g / 255.0f, b / 255.0f, a / 255.0f);
            }
        }

        public struct Color
        {
            public float r, g, b, a;

            public Color(float r, float g, float b, float a)
            {
                this.r = r;
                this.g = g;
                this.b = b;
                this.a = a;
            }
        }

        /// <summary>
        /// With sequential layout the three ints take 12 bytes and the nint is pointer-aligned, so
        /// in a 64-bit process the struct is 24 bytes with padding before Mesh, and 16 bytes in a
        /// 32-bit one.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct OneMeshInfo
        {
            // Standard Layout: Int, Int, Int, Pointer
            public int ID;
            public int Size;
            public int Faces;
            public nint Mesh;
        }

        /// <summary>
        /// Enum fields marshal as their underlying int, and the bool field marshals as a 4-byte
        /// Win32 BOOL by default, so the native struct must use those sizes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct OneMaterial
        {
            public int ID;
            public ShaderType Shader;
            public RenderType Mode;
            public MatClass MaterialClass;
            public color Diffuse;
            public color Emissive;
            public bool HasOpacity;
            public float OpacityValue;
            public int TexSize;
            public nint Texture;
            public Vector2 Tiling;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct OneNode
        {
            public int ID;
            public int MeshID;

            /// <summary>
            /// Marshaled as exactly 16 floats stored inline in the struct, not as a pointer.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public float[] Transform;
        }

        // --- Dll Imports (CallingConvention.StdCall) ---

        [DllImport(DLL_FILENAME, CallingConvention = CallingConvention.StdCall)]
        public static extern int GetBuildRev();

        [DllImport(DLL_FILENAME, CallingConvention = CallingConvention.StdCall)]
        public static extern float GetVer();

        [DllImport(DLL_FILENAME, CallingConvention = CallingConvention.StdCall)]
        public static extern SUResult InitSkp2One();

        [DllImport(DLL_FILENAME, CallingConvention = CallingConvention.StdCall)]
        public static extern void ReleaseSkp2One();

        [DllImport(DLL_FILENAME, CallingConvention = CallingConvention.StdCall)]
        public static extern void FixSKPErrors(bool bFix);

        [DllImport(DLL_FILENAME, CallingConvention = CallingConvention.StdCall)]
        public static extern void UseSKPAutoReOrient(bool bEnable);

        [DllImport(DLL_FILENAME, CallingConvention = CallingConvention.StdCall)]
        public static extern void UseSecondReOrient(bool bEnable);

        /// <summary>
        /// The path string is converted to the ANSI code page before the call.
        /// </summary>
        [DllImport(DLL_FILENAME, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern SUResult LoadFile(string csFilename);

        /// <summary>
        /// The callback defaults to null, which reaches native code as a null function pointer.
        /// </summary>
        [DllImport(DLL_FILENAME, CallingConvention = CallingConvention.StdCall)]
        public static extern SUResult Parse(ProgressCallback cCallback = null);

        [DllImport(DLL_FILENAME, CallingConvention = CallingConvention.StdCall)]
        public static extern SUResult GetNodesCount(ref ulong nCount);

        [DllImport(DLL_FILENAME, CallingConvention = CallingConvention.StdCall)]
        public static extern SUResult GetNodeAt(ulong i, ref OneNode pOutNode);

        [DllImport(DLL_FILENAME, CallingConvention = CallingConvention.StdCall)]
        public static extern SUResult GetMeshesCount(ref ulong nCount);

        [DllImport(DLL_FILENAME, CallingConvention = CallingConvention.StdCall)]
        public static extern SUResult GetMeshAt(ulong i, ref OneMeshInfo pOutMesh);

        [DllImport(DLL_FILENAME, CallingConvention = CallingConvention.StdCall)]
        public static extern void GetMatIDAtFace(ref OneMeshInfo pMesh, ulong nFaceI, ref long nMatID);

        /// <summary>
        /// [In, Out] makes the values native code writes visible in the managed vertex, normal and
        /// UV arrays after the call.
        /// </summary>
        [DllImport(DLL_FILENAME, CallingConvention = CallingConvention.StdCall)]
        public static extern void FillVertexBuffers(ref OneMeshInfo pMesh, 
            [In, Out] Vector3[] pVertBuffer, 
            [In, Out] Vector3[] pNormBuffer, 
            [In, Out] Vector2[] pUvsBuffer);

        /// <summary>
        /// Returns no status, so the only output is the value written into nCount for the given
        /// submesh index.
        /// </summary>
        [DllImport(DLL_FILENAME, CallingConvention = CallingConvention.StdCall)]
        public static extern void GetFaceIndicesCount(ref OneMeshInfo pMesh, ulong nSubmeshI, ref ulong nCount);

        [DllImport(DLL_FILENAME, CallingConvention = CallingConvention.StdCall)]
        public static extern void FillIndicesBuffer(ref OneMeshInfo pMesh, 
            ulong nSubmeshI, 
            int[] pIndicesBuffer);

        /// <summary>
        /// Internal, so callable only within this assembly, unlike the public entry points above.
        /// </summary>
        [DllImport(DLL_FILENAME, CallingConvention = CallingConvention.StdCall)]
        internal static extern SUResult GetMaterialsCount(ref ulong nCount);

        /// <summary>
        /// OneMaterial holds a bool and is therefore not blittable, so the array is copied rather
        /// than pinned, and [In, Out] is what copies the native results back into the managed
        /// elements; nCount is passed separately from the array.
        /// </summary>
        [DllImport(DLL_FILENAME, CallingConvention = CallingConvention.StdCall)]
        internal static extern SUResult GetMaterials(
            [In, Out] OneMaterial[] pMaterials, 
            ulong nCount);
    }
}
