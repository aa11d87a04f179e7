/*
 * Finds installed programs through the Windows App Paths registry key and opens URLs through the
 * shell.
 */
using Microsoft.Win32;
using System.Diagnostics;

namespace Melbelix.RTK
{
    public static class Utilities
    {
        public const string RAYSTUDIO_APP_NAME = "RayStudio.exe";
        public const string MELBELIX_BLOG_LINK = @"https://blog.vendor.example/protrack-ppk/";
        public static string GetFromAppPaths(string exeName)
        {
            // Reads the key's default value; a missing key or a non-string value gives null
            // instead of throwing.
            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\" + exeName))
                return rk?.GetValue(null) as string;
        }
        public static void GoToUrl(string csUrl)
        {
            // Shell execution lets the registered handler, such as the default browser, open the
            // target.
            ProcessStartInfo psi = new ProcessStartInfo(csUrl)
            {
                UseShellExecute = true,
                Verb = "open"
            };
            Process.Start(psi);
        }
    }
}
