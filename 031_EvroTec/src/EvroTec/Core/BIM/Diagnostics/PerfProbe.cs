using System.Collections.Concurrent;
using System.Diagnostics;

namespace EvroTec.Core.BIM.Diagnostics
{
    /// <summary>
    /// Sonda di prestazioni leggera per i percorsi caldi (overrule, osnap, stili): tempi cumulati
    /// per etichetta e contatori per chiave. Spenta (Enabled = false) non misura nulla.
    /// </summary>
    public static class PerfProbe
    {
        private static readonly ConcurrentDictionary<string, long[]> _timings = new(StringComparer.Ordinal);
        private static readonly ConcurrentDictionary<string, long> _counters = new(StringComparer.Ordinal);

        public static bool Enabled { get; set; }

        /// <summary>Istante di partenza (tick di Stopwatch), 0 se la sonda è spenta.</summary>
        public static long Begin() => Enabled ? Stopwatch.GetTimestamp() : 0L;

        /// <summary>Somma il tempo trascorso da <paramref name="startTicks"/> sotto l'etichetta.</summary>
        public static void End(string label, long startTicks)
        {
            if (!Enabled || startTicks == 0L) return;
            long elapsed = Stopwatch.GetTimestamp() - startTicks;
            var slot = _timings.GetOrAdd(label, _ => new long[2]);
            Interlocked.Add(ref slot[0], elapsed);
            Interlocked.Increment(ref slot[1]);
        }

        /// <summary>Incrementa il contatore della chiave.</summary>
        public static void Count(string key, int n)
        {
            if (!Enabled) return;
            _counters.AddOrUpdate(key, n, (_, v) => v + n);
        }
    }
}
