// .NET Framework has no System.Runtime.InteropServices.NativeLibrary (it came with .NET Core 3); the code written
// for .NET 8 loads its native helper through NativeLibrary.Load. This is that one call, on the OS loader.
namespace System.Runtime.InteropServices
{
    internal static class NativeLibrary
    {
        [DllImport("kernel32", EntryPoint = "LoadLibraryW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibraryW(string path);

        [DllImport("libdl.so.2", EntryPoint = "dlopen")]
        private static extern IntPtr dlopen(string path, int flags);

        /// <summary>Loads the native library at the path; throws DllNotFoundException when it cannot be loaded.</summary>
        public static IntPtr Load(string libraryPath)
        {
            if (libraryPath == null) throw new ArgumentNullException(nameof(libraryPath));
            IntPtr h = Environment.OSVersion.Platform == PlatformID.Win32NT
                ? LoadLibraryW(libraryPath)
                : dlopen(libraryPath, 2 /* RTLD_NOW */);
            if (h == IntPtr.Zero) throw new DllNotFoundException("Unable to load native library '" + libraryPath + "'.");
            return h;
        }
    }
}
