/*
 * Declares the managed bindings for the native library fade25D.dll. Every method is a static
 * extern P/Invoke using the cdecl convention, and .NET strings are marshalled as null-terminated
 * ANSI strings. The calls come in staged groups. One group pushes points, indices or segments one
 * call at a time, runs a compute call that returns Status, and then reads results through a count
 * call plus per-item getters that fill ref doubles. Another group returns an nuint handle from a
 * load call, and later processing calls take that handle. The class holds no fields, so any state
 * linking these calls lives inside the native library.
 */
using System.Runtime.InteropServices;

namespace Fade25DNet
{
    // C# 包装类

    public enum Status
    {
        /// <summary>
        /// The members have implicit values SUCCESS = 0, BAD_PARAM = 1 and FAIL = 2, with an int
        /// underlying type. A native return of 1 therefore reads as BAD_PARAM, so reordering or
        /// inserting members changes how every Status-returning call is interpreted.
        /// </summary>
        SUCCESS,
        /// <summary>
        /// Any native value outside 0 to 2 still converts to Status without an exception, so a
        /// caller comparing only against these names can see an unnamed value.
        /// </summary>
        BAD_PARAM,
        /// <summary>
        /// This is the last named value. Code that switches on Status should keep a default branch
        /// for unnamed values.
        /// </summary>
        FAIL
    }

    /// <summary>
    /// A static-only holder of native entry points with no instance state. Every method resolves
    /// the same DLL by name at first call, and each DllImport pairs a managed name with a native
    /// EntryPoint that may differ from it.
    /// </summary>
    public class Fade25DNet
    {
        /// <summary>
        /// The delegate is marshalled as a cdecl function pointer so the native side can call it. A
        /// caller passing one to FadeCallBackBar must keep a managed reference to it for as long as
        /// native code may invoke it; otherwise the garbage collector can reclaim it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void FadeCbk(double dVal);

        // Calc Volume
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CFCreate", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern Status CFCreate();

        /// <summary>
        /// All four path arguments are converted to ANSI on the way in. Characters outside the
        /// system code page are not preserved, which matters for file paths with non-ASCII names.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CFCalcVolumeEX", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern Status CFCalcVolumeEX([MarshalAs(UnmanagedType.LPStr)] string vtxTerrainName, [MarshalAs(UnmanagedType.LPStr)] string idxTerrainName, [MarshalAs(UnmanagedType.LPStr)] string vtxProjectName, [MarshalAs(UnmanagedType.LPStr)] string idxProjectName);

        /// <summary>
        /// This overload takes a single file path and returns Status, unlike the four-path EX form
        /// above.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CFCalcVolume", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern Status CFCalcVolume([MarshalAs(UnmanagedType.LPStr)] string csDetailFilePath);

        /// <summary>
        /// Adds one coordinate triple per call with no handle or return value, so points accumulate
        /// in native state across repeated calls.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CFSetPoint", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void CFSetPoint(double dX, double dY, double dZ);

        /// <summary>
        /// This is a second point stream alongside CFSetPoint, fed the same way, one triple per
        /// call.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CFProjectSetPoint", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void CFProjectSetPoint(double dX, double dY, double dZ);

        /// <summary>
        /// Indices are pushed one per call as 32-bit ints, mirroring the point setters.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CFSetIndex", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void CFSetIndex(int nIndex);

        /// <summary>
        /// This is the index counterpart for the project point stream.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CFProjectSetIndex", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void CFProjectSetIndex(int nIndex);

        /// <summary>
        /// None of these getters take arguments, so each reads a value already computed and stored
        /// by the native side.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CFGetCut", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern double CFGetCut();

        /// <summary>
        /// Follows the same pattern as CFGetCut and returns a double from native state.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CFGetFill", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern double CFGetFill();

        /// <summary>
        /// A parameterless read of a native-side double.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CFGetArea2D", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern double CFGetArea2D();

        /// <summary>
        /// A parameterless read of a native-side double, like the area getter above.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CFGetBeforeArea2D", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern double CFGetBeforeArea2D();

        /// <summary>
        /// A parameterless read of a native-side double, paired with the before-area getter.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CFGetAfterArea2D", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern double CFGetAfterArea2D();

        /// <summary>
        /// Returns the number of fill triangles. Use it as the loop bound when calling
        /// CFGetVtxFillTriangleAt.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CFGetFillTrianglesCount", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern int CFGetFillTrianglesCount();

        /// <summary>
        /// The coordinates come back through the three ref doubles, whose addresses are passed for
        /// the duration of the call. The int return is separate from them, so a caller must supply
        /// three writable variables, for example by calling with triangle t and vertex v and then
        /// reading x, y and z afterwards.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CFGetVtxFillTriangleAt", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern int CFGetVtxFillTriangleAt(int nTrng, int nVtx, ref double dX, ref double dY, ref double dZ);

        /// <summary>
        /// Returns the count of cut triangles, used the same way as the fill count.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CFGetCutTrianglesCount", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern int CFGetCutTrianglesCount();

        /// <summary>
        /// Fills x, y and z through refs for one vertex of one cut triangle, with the same
        /// signature as the fill version.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CFGetVtxCutTriangleAt", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern int CFGetVtxCutTriangleAt(int nTrng, int nVtx, ref double dX, ref double dY, ref double dZ);

        // Triangular

        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrCreate", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern Status TrCreate();

        /// <summary>
        /// Returns Status; TrCreate is the matching call that sets up the triangulation.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrDispose", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern Status TrDispose();

        /// <summary>
        /// Feeds one point per call into the triangulation input.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrSetPoint", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void TrSetPoint(double dX, double dY, double dZ);

        /// <summary>
        /// Each segment is given by its start point (dXs, dYs, dZs) and end point (dXe, dYe, dZe)
        /// as six doubles, with no return value to report rejection.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrSetVincleSeg", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void TrSetVincleSeg(double dXs, double dYs, double dZs, double dXe, double dYe, double dZe);

        /// <summary>
        /// Uses the same six-double start-to-end layout as TrSetVincleSeg.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrSetBorderSeg", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void TrSetBorderSeg(double dXs, double dYs, double dZs, double dXe, double dYe, double dZe);

        /// <summary>
        /// Hole segments are set one at a time in the same layout, and TrAddHoleSeg takes no
        /// arguments, so it acts on whatever hole segments were set before it.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrSetHoleSeg", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void TrSetHoleSeg(double dXs, double dYs, double dZs, double dXe, double dYe, double dZe);

        /// <summary>
        /// Has no parameters and no return value; it acts entirely on native state built up by
        /// TrSetHoleSeg.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrAddHoleSeg", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void TrAddHoleSeg();

        /// <summary>
        /// Returns Status. After it runs, TrGetTrianglesCount and TrGetVtxTriangleAt read the
        /// result.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrTriangulate", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern Status TrTriangulate();

        /// <summary>
        /// The loop bound for TrGetVtxTriangleAt.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrGetTrianglesCount", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern int TrGetTrianglesCount();

        /// <summary>
        /// Uses the same ref-out coordinate pattern as the cut and fill getters.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrGetVtxTriangleAt", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern int TrGetVtxTriangleAt(int nTrng, int nVtx, ref double dX, ref double dY, ref double dZ);

        ///  TrSetGenerateMesh用来设置三角网是否生成引擎内部网格(为了图形化显示)
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "TrSetGenerateMesh", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern int TrSetGenerateMesh(bool bGenerateMesh);

        // Sdk Function

        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AnSdkSrfInit2Mesh", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern int SrvInit2(string csFileA, string csFileB);

        /// <summary>
        /// The native export AnSdkSrfFire2Mesh is bound under the managed name SrvFire2.
        /// ExactSpelling stops the runtime from probing for A or W suffixed variants.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "AnSdkSrfFire2Mesh", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern double SrvFire2(double dX, double dY);

        /// <summary>
        /// The managed name SrvDone binds to the native FadeDone export and returns a double.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FadeDone", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern double SrvDone();

        // Main Function

        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FadeCreateFromTriangle", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern nuint FadeLoadTriangle(string csFile);

        /// <summary>
        /// The nuint return is pointer-sized, so it carries a native handle on both 32-bit and
        /// 64-bit processes. It is the value passed as hFadeItem to later calls.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FadeCreateFromCloud", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern nuint FadeLoadCloud(string csFile);

        /// <summary>
        /// The default argument values are inserted by the C# compiler at each call site, not by
        /// native code. Each bool is marshalled as a 4-byte value, the default for P/Invoke bool.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FadeLoadCloudXYZ", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern int LoadCloudXYZ(string csFile, bool bSerial = false, bool bCreateObj = false, bool bSimplify = false, double dGridLen = 4.5, bool bFastMode = true);

        /// <summary>
        /// Opens a constraint sequence. The vertex calls that follow carry no handle, so they feed
        /// native state tied to this sequence.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FadeConstraintBegin", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void FadeConstraintBegin();

        /// <summary>
        /// Adds one constraint vertex per call.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FadeConstraintAddVtx", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void FadeConstraintAddVtx(double x, double y, double z);

        /// <summary>
        /// The handle from a load call and an output file name meet here, after the vertices have
        /// been added.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FadeConstraintProcess", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void FadeConstraintProcess(nuint hFadeItem, string csFileName);

        /// <summary>
        /// Writes the item behind hFadeItem to the named file.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FadeSaveObj", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void FadeSaveObj(nuint hFadeItem, string csFileName);

        /// <summary>
        /// A second save entry point with the same signature as FadeSaveObj.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FadeSaveObj2", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void FadeSaveObj2(nuint hFadeItem, string csFileName);

        /// <summary>
        /// Both extra arguments are plain ints passed straight through.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FadeSmooth", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void FadeSmooth(nuint hFadeItem, int nSmooth, int b);

        /// <summary>
        /// Takes a handle, an output path, three doubles for the start, end and step values, and an
        /// int passed through as nInter.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FadeIsoContour", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void FadeIsoContour(nuint hFadeItem, string csFile, double dStart, double dEnd, double dStep, int nInter);

        /// <summary>
        /// Registers the callback. The delegate must outlive every native call that may report
        /// through it.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FadeCallBackBar", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void FadeCallBackBar(FadeCbk cCbk);

        /// <summary>
        /// Starts a hole vertex sequence that FadeAddVtx then feeds.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FadeHoleBegin", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void FadeHoleBegin();

        /// <summary>
        /// Adds one vertex per call with no handle, so it relies on the sequence opened by
        /// FadeHoleBegin.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FadeAddVtx", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void FadeAddVtx(double x, double y, double z);

        /// <summary>
        /// Writes accumulated polygon data to the named file and returns an int result.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FadeWritePolygon", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern int WritePolygon(string csFileName);

        /// <summary>
        /// A single-call variant taking one file name and returning nothing, unlike the A/B pair
        /// below.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FadeCutTriangles", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void CutTriangles(string csFileName);

        /// CutTrianglesA必须和CutTrianglesB配套使用.
        /// 第一个调用CutTrianglesA 传入一个文本文件, 里面包含用于挖洞的多边形，这个函数用来挖三角网的洞口，并且将挖洞后的结果维护在内部，返回一个结果指针.
        /// 下一步，调用CutTrianglesB，利用CutTrianglesA得到的结果指针, 以及外部三角网文件，将三角网挖好给后输出来。
        /// 需要注意的是，如果挖完洞想要继续处理，那么因为存在内部内存管理，必须调用下面的FadeHoleProcess对结果继续处理（输出文件名不为空）.
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FadeCutTrianglesA", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern nuint CutTrianglesA(string csFileName);

        /// <summary>
        /// Consumes the handle returned by CutTrianglesA together with a second file name.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FadeCutTrianglesB", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void CutTrianglesB(nuint hFadeItem, string csFileName);

        /// FadeHoleProcess必须和CutTrianglesA配套使用.
        /// nVal=0则输出带有外部边界以及孔洞的三角网文件.
        /// nVal=1则输出不带有外部边界的三角网文件.
        /// nVal=2则输出不带有外部边界和孔洞边界的三角网文件
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FadeHoleProcess", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void FadeHoleProcess(nuint hFadeItem, string csFileName, int nVal = 0);

        /// <summary>
        /// Starts a drape sequence. FadeDrapeProcess then takes the handle and output file.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FadeDrapeBegin", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void FadeDrapeBegin();

        /// <summary>
        /// Pairs a handle from a load call with an output file name, after FadeDrapeBegin.
        /// </summary>
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FadeDrapeProcess", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void FadeDrapeProcess(nuint hFadeItem, string csFileName);

        /// 直接从x y z 点集合中开始生成三角网.
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FadeCreateFromVertexes", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern nuint FadeLoadVertexes(string csFile);

        /// FadeTriangulateProcess对该项功能的生成三角网进行处理, 例如生成平滑面, 等值线等.
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FadeTriangulateProcess", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern void FadeTriangulateProcess(nuint hFadeItem, string csFileName);

        /// FadeCheckPoint 检查Point点是否在当前的处理范围内部(一般是检查该点是否在所有的三角形内部)
        [DllImport("fade25D.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "FadeCheckPoint", ExactSpelling = true, CharSet = CharSet.Ansi)]
        public static extern int FadeCheckPoint(nuint hFadeItem, ref double x, ref double y, ref double z);
    }
}
