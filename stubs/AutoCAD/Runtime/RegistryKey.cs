// Stand-in for the AutoCAD API: members that part 031 calls, written from its callers.

namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>A registry key as AutoCAD's Registry hands it out (a thin wrapper on the Win32 key).</summary>
    public sealed class RegistryKey : global::System.IDisposable
    {
        private readonly Microsoft.Win32.RegistryKey _key;

        private RegistryKey(Microsoft.Win32.RegistryKey key) { _key = key; }

        public static implicit operator RegistryKey(Microsoft.Win32.RegistryKey key)
            => key == null ? null : new RegistryKey(key);

        public RegistryKey OpenSubKey(string name) => _key.OpenSubKey(name);

        public object GetValue(string name) => _key.GetValue(name);

        public void Dispose() => _key.Dispose();
    }
}
