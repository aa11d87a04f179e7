/*
 * Writes BIM diagnostic messages to the AutoCAD command line of the active document, filtered by a
 * global severity threshold and an optional whitelist of module tags. Every public logging method
 * funnels into Emit, which applies both filters, prefixes a severity tag and swallows any failure
 * while writing. The threshold and the whitelist are static, process-wide state shared by all
 * callers. EnableModule switches filtering on, while EnableAllModules and Reset switch it off
 * again.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.Core.BIM.Diagnostics
{
    /// <summary>
    /// Diagnostica BIM sulla riga di comando, filtrabile per livello e per modulo.
    /// </summary>
    public static class BimDiag
    {
        /// <summary>
        /// Minimum severity that is shown: Emit drops any message whose level compares below this
        /// value.
        /// </summary>
        public static DiagLevel Level { get; set; } = DiagLevel.Info;

        /// <summary>
        /// Used as a concurrent set, because only the keys matter and the byte value is ignored;
        /// lookups ignore case, so "Walls" and "WALLS" are the same module.
        /// </summary>
        private static readonly ConcurrentDictionary<string, byte> _enabledModules =
            new ConcurrentDictionary<string, byte>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// While false, every module passes and the dictionary contents are irrelevant.
        /// </summary>
        private static bool _filterByModule = false;

        /// <summary>Abilita un modulo; da quel momento vengono mostrati solo i moduli abilitati.</summary>
        public static void EnableModule(string tag)
        {
            _enabledModules[tag] = 1;
            // The first enabled tag turns the whitelist on, so from then on every module not added
            // here is silenced.
            _filterByModule = true;
        }

        public static void EnableAllModules()
        {
            // Clearing the set and dropping the flag together returns to showing every module.
            _enabledModules.Clear();
            _filterByModule = false;
        }

        public static void Reset()
        {
            Level = DiagLevel.Info;
            EnableAllModules();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Trace(string module, string message) => Emit(DiagLevel.Trace, module, message);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Info(string module, string message) => Emit(DiagLevel.Info, module, message);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Warn(string module, string message) => Emit(DiagLevel.Warn, module, message);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Error(string module, string message) => Emit(DiagLevel.Error, module, message);

        /// <summary>Errore con eccezione; lo stack trace viene incluso solo a livello Trace.</summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Error(string module, string message, Exception ex)
        {
            // Returns before any string is built when errors would be filtered out anyway, so the
            // formatting costs nothing in that case.
            if (Level > DiagLevel.Error) return;

            string text = Level == DiagLevel.Trace
                ? $"{message} | {ex.GetType().Name}: {ex.Message}\n  {ex.StackTrace}"
                : $"{message} | {ex.GetType().Name}: {ex.Message}";
            Emit(DiagLevel.Error, module, text);
        }

        public static DiagSection Section(string module, string label) => new DiagSection(module, label);

        private static void Emit(DiagLevel level, string module, string message)
        {
            // Severity filter first: with Level set to Warn, Trace and Info calls stop here.
            if (level < Level) return;
            // A message passes only when filtering is off or its module tag was enabled, compared
            // without regard to case.
            if (_filterByModule && !_enabledModules.ContainsKey(module)) return;

            string tag;
            switch (level)
            {
                case DiagLevel.Trace: tag = "  [TRC]"; break;
                case DiagLevel.Info:  tag = "  [INF]"; break;
                case DiagLevel.Warn:  tag = "  [WRN]"; break;
                case DiagLevel.Error: tag = "  [ERR]"; break;
                default:              tag = "  [???]"; break;
            }

            // The leading newline starts every message on its own command-line row instead of
            // appending it to the prompt text.
            string line = $"\n{tag} {module}: {message}";
            try
            {
                // With no active document, for example while none is open, the message is dropped
                // silently.
                var doc = AcadApp.DocumentManager?.MdiActiveDocument;
                if (doc != null)
                    doc.Editor?.WriteMessage(line);
            }
            catch
            {
                // La diagnostica non deve mai interrompere il chiamante
            }
        }
    }
}
