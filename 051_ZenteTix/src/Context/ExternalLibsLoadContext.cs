/*
 * An assembly load context that finds managed assemblies and native libraries in a fixed list of
 * folders. Managed names map to <name>.dll directly inside each folder, and the first match wins.
 * Native names are searched recursively through each folder's subfolders.
 */
using System.Reflection;
using System.Runtime.Loader;

namespace ZenteTix.Context;

internal sealed class ExternalLibsLoadContext : AssemblyLoadContext
{
    private readonly string[] _probingPaths;

    public ExternalLibsLoadContext(string[] probingPaths, bool isCollectible = false) : base("ExternalLibs", isCollectible)
    {
        _probingPaths = probingPaths;
        Resolving += OnResolving;
        ResolvingUnmanagedDll += OnResolvingUnmanaged;
    }

    /// <summary>
    /// The runtime calls this before raising Resolving, so OnResolving only repeats this lookup;
    /// null lets default resolution continue.
    /// </summary>
    protected override Assembly? Load(AssemblyName assemblyName)
    {
        foreach (var folder in _probingPaths)
        {
            var candidate = Path.Combine(folder, assemblyName.Name + ".dll");
            if (File.Exists(candidate))
                return LoadFromAssemblyPath(candidate);
        }
        return null; // fall back if not found
    }

    private Assembly? OnResolving(AssemblyLoadContext ctx, AssemblyName name) => Load(name);

    private nint OnResolvingUnmanaged(Assembly assembly, 
        string unmanagedDllName)
    {
        foreach (var folder in _probingPaths)
        {
            // Appends .dll unless already present in any case: "foo" becomes "foo.dll", "Bar.DLL"
            // stays.
            var fileName = unmanagedDllName.EndsWith (".dll", StringComparison.OrdinalIgnoreCase) ? unmanagedDllName : unmanagedDllName + ".dll";

            // search recursively in subfolders as well
            var resolved = !Directory.Exists(folder) ? null : Directory
                .EnumerateFiles(folder, fileName, new EnumerationOptions { RecurseSubdirectories = true, IgnoreInaccessible = true, MatchType = MatchType.Win32, AttributesToSkip = 0 })
                .FirstOrDefault();
            
            if (resolved != null)
                return LoadUnmanagedDllFromPath(resolved);
        }
        // Zero tells the runtime this handler found nothing.
        return IntPtr.Zero;
    }
}
