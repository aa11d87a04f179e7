using System;
using System.Diagnostics;
using System.IO;

namespace ZenriTra.Dialogs.InfraPro;

/// <summary>
/// Preelaborazione delle immagini termiche H20T: esegue DjiThermalProcessor.exe (cartella
/// jpg2tif accanto al plug-in) sulla cartella delle immagini di ingresso e attende la fine.
/// </summary>
internal static class THProcess
{
    public static string LastError { get; private set; } = string.Empty;

    public static bool DoProcess(string csFolderIn, string csFolderOut)
    {
        LastError = string.Empty;
        try
        {
            string csExe = Path.Combine(AnpCommon.ExecutingAssemblyFolderPath, "jpg2tif", "DjiThermalProcessor.exe");
            if (!Directory.Exists(csFolderIn))
            {
                LastError = "Input folder not found: " + csFolderIn;
                return false;
            }
            Directory.CreateDirectory(csFolderOut);

            ProcessStartInfo cInfo = new ProcessStartInfo(csExe, "\"" + csFolderIn + "\" \"" + csFolderOut + "\"")
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                WorkingDirectory = Path.GetDirectoryName(csExe),
            };
            using (Process cProcess = Process.Start(cInfo))
            {
                cProcess.WaitForExit();
                if (cProcess.ExitCode != 0)
                {
                    LastError = "DjiThermalProcessor exit code " + cProcess.ExitCode;
                    return false;
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            LastError = ex.Message;
            return false;
        }
    }
}
