using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Loader;

namespace ZenteTix.Class;

internal static class Bootstrap
{
    // Folders where Melbelix puts native DLLs and managed deps for the current context
    static readonly string[] ProbingFolders =
    {
        @"C:\Melbelix Group\Shared\Melbelix.RTK",
        @"C:\Melbelix Group\Shared\Dev25.1"
    };

    /// <summary>
    /// Runs before the first type/method of this assembly is touched.
    /// </summary>
    [ModuleInitializer]
    internal static void Init()
    {
        // 1. PATH injection – puts the probing folders at the front of PATH for LoadLibrary
        var originalPath = Environment.GetEnvironmentVariable("PATH") ?? "";
        var customPath   = string.Join(";", ProbingFolders);
        // Prepending makes LoadLibrary search the probing folders before the existing PATH
        // entries; the change applies to the whole process.
        Environment.SetEnvironmentVariable("PATH", customPath + ";" + originalPath);

        // 2. Custom resolver for managed assemblies
        AssemblyLoadContext.Default.Resolving += OnResolveManaged;

        // 3. Custom resolver for native libraries (P/Invoke targets)
        AssemblyLoadContext.Default.ResolvingUnmanagedDll += OnResolveNative;
    }

    // ------------------------------------------------------------------
    // Resolver callbacks
    // ------------------------------------------------------------------
    static Assembly? OnResolveManaged(AssemblyLoadContext ctx, AssemblyName name)
    {
        // Folders are tried in array order, so a DLL in the first folder hides one of the same
        // name in the second.
        foreach (var folder in ProbingFolders)
        {
            var candidate = Path.Combine(folder, $"{name.Name}.dll");
            if (File.Exists(candidate))
            {
                try
                {
                    return ctx.LoadFromAssemblyPath(candidate);
                }
                catch(Exception ex)
                {
                    // A load failure is shown in a message box and the next folder is tried, so
                    // the same failure may appear once per folder.
                    System.Windows.Forms.MessageBox.Show("OnResolveManaged dll " + candidate +" - "+ ex.Message);                    
                }            
            }
        }
        return null;     // let the runtime fall back (GAC, app-local, etc.)
    }

    static IntPtr OnResolveNative(Assembly assembly, string dllName)
    {
        // Try the name as given, or with and without the ".dll" extension
        var candidates = dllName.EndsWith(".dll", StringComparison.OrdinalIgnoreCase)
                       ? [dllName]
                       : new[] { dllName + ".dll", dllName }; // try with and without .dll

        foreach (var folder in ProbingFolders)
            foreach (var file in candidates)
            {
                var fullPath = Path.Combine(folder, file);
                if (File.Exists(fullPath))
                    return NativeLibrary.Load(fullPath);     // <- native loader
            }

        return IntPtr.Zero;   // not found in probing paths
    }
}
