using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Acap = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Norrimex.Class.Diagnostic
{
    /// <summary>
    /// Diagnostica per il debug di Norrimex / AnalistMob.
    ///
    /// Uso tipico in un comando di trasporto dati (esistente o nuovo):
    /// <code>
    /// AnDiag.Level = DiagLevel.Info;              // una sola riga nel comando
    /// using var _s0 = AnDiag.Section("TelsNode2", "Read");
    /// // ...operazione...
    /// AnDiag.Info("TelsNode2", $"Telecomandi letti: {n}");
    /// </code>
    ///
    /// Attivazione: impostare <see cref="Level"/> nel comando/utilità.
    /// </summary>
    public static class AnDiag
    {
        // ---------------------------------------------------------------
        // Livello minimo emesso
        // ---------------------------------------------------------------
        public static DiagLevel Level { get; set; } = DiagLevel.Info;

        // ---------------------------------------------------------------
        // Filtro per modulo (opzionale): se almeno un modulo e' abilitato,
        // si stampano SOLO i moduli abilitati. Vuoto = tutti i moduli.
        // ---------------------------------------------------------------
        private static readonly ConcurrentDictionary<string, byte> _enabledModules = new(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Read and written without locking, so from another thread it may briefly disagree with
        /// the dictionary contents.
        /// </summary>
        private static bool _filterByModule = false;

        /// <summary>Abilita i messaggi di uno specifico modulo (I tag con cui viene emesso il messaggio)</summary>
        public static void EnableModule(string tag) { _enabledModules[tag] = 1; _filterByModule = true; }

        /// <summary>Riabilita tutti i moduli (comportamento di default)</summary>
        public static void EnableAllModules() { _enabledModules.Clear(); _filterByModule = false; }

        /// <summary>
        /// Resetta il livello di log e il filtro dei moduli allo stato iniziale,
        /// così la diagnostica parte sempre pulita.
        /// </summary>
        public static void Reset()
        {
            // Level goes back to Info, not to the most verbose setting, so Trace messages stay
            // hidden after a reset.
            Level = DiagLevel.Info;
            EnableAllModules();
        }

        // ---------------------------------------------------------------
        // Emissione
        // ---------------------------------------------------------------
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Trace(string module, string message) => Emit(DiagLevel.Trace, module, message);

        /// <summary>
        /// Levels are ordered so that a message is printed only when its level is at least Level.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Info(string module, string message) => Emit(DiagLevel.Info, module, message);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Warn(string module, string message) => Emit(DiagLevel.Warn, module, message);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Error(string module, string message) => Emit(DiagLevel.Error, module, message);

        /// <summary>
        /// Variante che aggiunge lo stack trace al TRACE e ne taglia il dettaglio
        /// agli altri livelli. Usare nei catch di trasferimento.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void Error(string module, string message, Exception ex)
        {
            // Checked here as well so the formatted text, possibly with a stack trace, is not
            // built when it would be dropped.
            if (Level > DiagLevel.Error) return;

            // The stack trace is added only when Level is exactly Trace; at every other level just
            // the type and message are printed.
            var txt = Level == DiagLevel.Trace
                ? $"{message} | {ex.GetType().Name}: {ex.Message}\n  {ex.StackTrace}"
                : $"{message} | {ex.GetType().Name}: {ex.Message}";

            Emit(DiagLevel.Error, module, txt);
        }

        // ---------------------------------------------------------------
        // Sezione temporizzata: using (AnDiag.Section("TelsNode2","Read"))
        // ---------------------------------------------------------------
        public static DiagSection Section(string module, string label) => new DiagSection(module, label);

        // ---------------------------------------------------------------
        // Scrittura verso AutoCAD
        // ---------------------------------------------------------------
        private static void Emit(DiagLevel level, string module, string message)
        {
            // Checked before the module filter and before formatting, so suppressed messages cost
            // only a comparison.
            if (level < Level) return;

            // Lookup is case-insensitive because the dictionary uses OrdinalIgnoreCase; a null
            // module would throw here, outside the try.
            if (_filterByModule && !_enabledModules.ContainsKey(module)) return;

            string pfx = level switch
            {
                DiagLevel.Trace => "  [TRC]",
                DiagLevel.Info => "  [INF]",
                DiagLevel.Warn => "  [WRN]",
                DiagLevel.Error => "  [ERR]",
                _ => "  [???]"
            };

            // The leading newline keeps each message on its own command-line row.
            var line = $"\n{pfx} {module}: {message}";
            try
            {
                // With no active document, for example with no drawing open, the message is
                // dropped silently.
                var doc = Acap.DocumentManager?.MdiActiveDocument;
                if (doc == null) return;

                doc.Editor?.WriteMessage(line);
            }
            catch
            {
                // la diagnostica non deve mai far fallire un comando
            }
        }
    }

    // ===================================================================
    // Sezione temporizzata (attiva solo con AnDiag.Level <= Info).
    // ===================================================================
    public sealed class DiagSection : IDisposable
    {
        private readonly string _module, _label;
        private readonly Stopwatch _sw;
        /// <summary>
        /// Captured once at construction, so changing Level while the section is open has no effect
        /// on whether it reports.
        /// </summary>
        private readonly bool _active;
        /// <summary>
        /// A public field that callers increment; it is reported at dispose only when greater than
        /// zero.
        /// </summary>
        public int Count;

        internal DiagSection(string module, string label)
        {
            _module = module;
            _label = label;
            Count = 0;
            _active = AnDiag.Level <= DiagLevel.Info;
            // Both start and end lines go through AnDiag.Info, so the module filter can still hide
            // them even when the section is active.
            if (_active) { _sw = Stopwatch.StartNew(); AnDiag.Info(module, "▶ " + label); }
            else _sw = null;
        }

        public void Dispose()
        {
            if (!_active) return;
            _sw.Stop();
            var extra = Count > 0 ? $" ({Count} items)" : "";
            // Example: label "Read", 42 ms, Count 3 gives "◀ Read 42ms (3 items)".
            AnDiag.Info(_module, $"◀ {_label} {_sw.ElapsedMilliseconds}ms{extra}");
        }
    }
}
