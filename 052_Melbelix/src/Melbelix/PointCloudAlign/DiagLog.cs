using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Autodesk.AutoCAD.EditorInput;

namespace Melbelix.PointCloudAlign
{
    /// <summary>
    /// Writes each diagnostic line to the AutoCAD command line, an in-memory list and a per-run log
    /// file; if the file cannot be created, logging continues without it.
    /// </summary>
    public sealed class DiagLog : IDisposable
    {
        private readonly Editor _ed;
        private readonly StreamWriter _file;
        private readonly Stopwatch _sw = Stopwatch.StartNew();

        // File di log persistente ad ogni run: cartella Folder, default
        // %TEMP%. I file restano su disco tra i run; se sono piu' di
        // KeepFiles i piu' vecchi vengono cancellati.
        private const string Prefix = "AnPointRegistration_";
        private const int KeepFiles = 20;

        /// <summary>Lista in memoria di tutti i messaggi scritti.</summary>
        public List<string> Lines { get; } = new List<string>();

        /// <summary>Cartella di destinazione dei log:
        /// null -> Path.GetTempPath().</summary>
        public static string Folder { get; set; } = null;

        public string FilePath { get; }

        public DiagLog(Editor ed)
        {
            _ed = ed;
            try
            {
                string dir = Folder ?? Path.GetTempPath();
                Directory.CreateDirectory(dir);
                DeleteOldLogs(dir);
                FilePath = Path.Combine(dir, Prefix +
                    DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".log");
                // AutoFlush makes each line reach disk at once, so the log survives a crash of the
                // host mid-run.
                _file = new StreamWriter(FilePath, false, new UTF8Encoding(false))
                { AutoFlush = true };
                _file.WriteLine($"AnPointRegistration log - {DateTime.Now:yyyy-MM-dd HH:mm:ss}");
            }
            catch
            {
                // Any failure disables only the file; FilePath null tells callers there is no log
                // on disk.
                FilePath = null;
                _file = null;
            }
        }

        private static void DeleteOldLogs(string dir)
        {
            try
            {
                string[] files =
                    Directory.GetFiles(dir, "AnPointRegistration_*.log");
                // Names carry a yyyyMMdd_HHmmss stamp, so an ordinal sort is chronological and the
                // oldest come first.
                Array.Sort(files, StringComparer.OrdinalIgnoreCase);
                // Deletion happens before the new file is created, so KeepFiles - 1 are left and
                // the new one brings the total to KeepFiles: with 25 files, the first 6 are
                // removed and 19 stay.
                for (int i = 0; i < files.Length - (KeepFiles - 1); i++)
                {
                    try { File.Delete(files[i]); } catch { }
                }
            }
            catch { }
        }

        public void Write(string msg)
        {
            // Elapsed time since the log was created, right-aligned to seven characters with one
            // decimal.
            string line = $"[{_sw.Elapsed.TotalSeconds,7:F1}s] {msg}";
            _ed.WriteMessage("\n{0}", line);
            Lines.Add(line);
            try { _file?.WriteLine(line); } catch { }
        }

        /// <summary>
        /// Riga solo sul file di log e nella lista in memoria, senza
        /// scriverla sulla console di AutoCAD.
        /// </summary>
        public void WriteFileOnly(string msg)
        {
            string line = $"[{_sw.Elapsed.TotalSeconds,7:F1}s] {msg}";
            Lines.Add(line);
            try { _file?.WriteLine(line); } catch { }
        }

        public void Dispose() => _file?.Dispose();
    }
}
