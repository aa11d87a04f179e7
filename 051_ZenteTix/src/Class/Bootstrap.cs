using System.Reflection;
using System.Runtime.CompilerServices;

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
        AppDomain.CurrentDomain.AssemblyResolve += (s, e) => OnResolveManaged(new AssemblyName(e.Name));

        // 3. Native libraries (P/Invoke targets): .NET Framework has no resolving hook for them;
        // LoadLibrary searches the PATH set in step 1.
    }

    // ------------------------------------------------------------------
    // Resolver callbacks
    // ------------------------------------------------------------------
    static Assembly? OnResolveManaged(AssemblyName name)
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
                    return Assembly.LoadFrom(candidate);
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
}
