/*
 * Declares the Win32 and WGL entry points needed to put an OpenGL context on a window and to look
 * up GL functions. CreateContext gets the window's device context, sets a double-buffered pixel
 * format on it and creates a rendering context. It returns both handles for the caller to make
 * current and later release with wglDeleteContext and ReleaseDC. GetGLProc resolves function
 * pointers once a context is current.
 */
using System;
using System.Runtime.InteropServices;

namespace IxriVo.Render;

/// <summary>
/// Minimal Windows GDI / WGL P/Invoke for creating an OpenGL context
/// on an HWND.
/// </summary>
internal static class WglInterop
{
    /// <summary>
    /// Handle to opengl32.dll, loaded on the first fallback lookup and reused after that.
    /// </summary>
    private static IntPtr _gl32;

    [DllImport("gdi32.dll")]
    public static extern int ChoosePixelFormat(IntPtr hdc, ref PFD ppfd);

    [DllImport("gdi32.dll")]
    public static extern bool SetPixelFormat(IntPtr hdc, int fmt, ref PFD ppfd);

    [DllImport("gdi32.dll")]
    public static extern bool SwapBuffers(IntPtr hdc);

    [DllImport("user32.dll")]
    public static extern IntPtr GetDC(IntPtr hWnd);

    [DllImport("user32.dll")]
    public static extern int ReleaseDC(IntPtr hWnd, IntPtr hdc);

    [DllImport("opengl32.dll")]
    public static extern IntPtr wglCreateContext(IntPtr hdc);

    [DllImport("opengl32.dll")]
    public static extern bool wglMakeCurrent(IntPtr hdc, IntPtr hglrc);

    [DllImport("opengl32.dll")]
    public static extern bool wglDeleteContext(IntPtr hglrc);

    [DllImport("opengl32.dll", CharSet = CharSet.Ansi)]
    public static extern IntPtr wglGetProcAddress(string name);

    [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
    public static extern IntPtr GetProcAddress(IntPtr hModule, string name);

    [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
    public static extern IntPtr LoadLibrary(string name);

    /// <summary>
    /// Resolve an OpenGL function pointer. First tries wglGetProcAddress (for extensions),
    /// then falls back to GetProcAddress on opengl32.dll (for core 1.1 functions).
    /// </summary>
    public static IntPtr GetGLProc(string name)
    {
        var ptr = wglGetProcAddress(name);
        long v = ptr.ToInt64();
        // A result of 0, 1, 2, 3 or -1 counts as a failed lookup, and the name is then searched in
        // the exports of opengl32.dll.
        if (v != 0 && v != 1 && v != 2 && v != 3 && v != -1) return ptr;

        if (_gl32 == IntPtr.Zero)
            _gl32 = LoadLibrary("opengl32.dll");
        // Returns zero when the library cannot be loaded, so the caller must check the pointer
        // before use.
        if (_gl32 == IntPtr.Zero) return IntPtr.Zero;

        return GetProcAddress(_gl32, name);
    }

    /// <summary>Create a minimal WGL context on the given HWND.</summary>
    public static (IntPtr hdc, IntPtr hglrc) CreateContext(IntPtr hwnd)
    {
        var hdc = GetDC(hwnd);
        if (hdc == IntPtr.Zero) throw new InvalidOperationException("GetDC failed");

        // nSize comes from the marshalled layout, so it matches what the native functions receive.
        var pfd = new PFD
        {
            nSize = (ushort)Marshal.SizeOf<PFD>(),
            nVersion = 1,
            dwFlags = 0x0025u, // PFD_DRAW_TO_WINDOW | PFD_SUPPORT_OPENGL | PFD_DOUBLEBUFFER
            cColorBits = 32,
            cDepthBits = 24,
            cStencilBits = 8
        };
        // The chosen format must be set on the device context before wglCreateContext can use it.
        int fmt = ChoosePixelFormat(hdc, ref pfd);
        if (fmt == 0 || !SetPixelFormat(hdc, fmt, ref pfd))
            throw new InvalidOperationException("Pixel format failed");

        var hglrc = wglCreateContext(hdc);
        if (hglrc == IntPtr.Zero) throw new InvalidOperationException("wglCreateContext failed");

        return (hdc, hglrc);
    }

    /// <summary>
    /// Field order and types must match the native pixel format descriptor, since it is passed by
    /// reference to gdi32; fields not set in CreateContext stay zero.
    /// </summary>
    public struct PFD
    {
        public ushort nSize;
        public ushort nVersion;
        public uint dwFlags;
        public byte iPixelType, cColorBits,
                    cRedBits, cRedShift, cGreenBits, cGreenShift, cBlueBits, cBlueShift,
                    cAlphaBits, cAlphaShift, cAccumBits,
                    cAccumRedBits, cAccumGreenBits, cAccumBlueBits, cAccumAlphaBits,
                    cDepthBits, cStencilBits,
                    cAuxBuffers, iLayerType, bReserved;
        public uint dwLayerMask, dwVisibleMask, dwDamageMask;
    }
}
