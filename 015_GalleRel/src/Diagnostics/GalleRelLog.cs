/*
 * Appends timestamped, leveled lines to a daily file under the local application data folder.
 * Trace, Warn and Error all go through Write, which builds the line, adding exception type,
 * message, HResult, inner exception and stack trace when given. It then appends the line under a
 * shared lock and swallows any failure.
 */
using System;
using System.IO;

namespace GalleRel.Diagnostics;

/// <summary>
/// Log su file in %LOCALAPPDATA%\GalleRel\logs\docs-YYYYMMDD.log.
/// </summary>
internal static class GalleRelLog
{
    /// <summary>
    /// Shared by every Write, so lines from concurrent threads never interleave within the file.
    /// </summary>
    private static readonly object Gate = new();
    private static readonly string LogDir =
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "GalleRel", "logs");

    // ------- API pubblica -------

    internal static void Trace(string message) => Write("TRACE", message, null);

    internal static void Warn(string message) => Write("WARN", message, null);

    internal static void Error(string message, System.Exception? ex = null) => Write("ERROR", message, ex);

    // ------- Implementazione condivisa -------

    private static void Write(string level, string message, System.Exception? ex)
    {
        try
        {
            string line = $"{DateTime.Now:HH:mm:ss.fff} [{level}] tid={Environment.CurrentManagedThreadId} | {message}";
            if (ex is not null)
            {
                // HResult incluso: molti errori rilevanti sono COM/RPC.
                line += $"{Environment.NewLine}    {ex.GetType().FullName}: {ex.Message}{Environment.NewLine}    HResult=0x{ex.HResult:X8}";
                if (ex.InnerException is not null)
                    line += $"{Environment.NewLine}    Inner: {ex.InnerException}";
                line += Environment.NewLine + ex.StackTrace;
            }
            lock (Gate)
            {
                Directory.CreateDirectory(LogDir);
                // The file name uses the local date at write time, so a line written just after
                // midnight goes into the next day's file.
                File.AppendAllText(
                    Path.Combine(LogDir, $"docs-{DateTime.Now:yyyyMMdd}.log"),
                    line + Environment.NewLine);
            }
        }
        catch
        {
            // La diagnostica non deve MAI far cascare il chiamante.
        }
    }
}
