using System.Diagnostics;

namespace EvroTec.Core.BIM.Diagnostics
{
    /// <summary>Livelli della diagnostica, in ordine crescente; Off li silenzia tutti.</summary>
    public enum DiagLevel
    {
        Trace,
        Info,
        Warn,
        Error,
        Off
    }

    /// <summary>
    /// Sezione di diagnostica: all'apertura e alla chiusura (using) scrive una riga a livello Trace
    /// col tempo trascorso.
    /// </summary>
    public sealed class DiagSection : IDisposable
    {
        private readonly string _module;
        private readonly string _label;
        private readonly Stopwatch _sw = Stopwatch.StartNew();

        /// <summary>Elementi elaborati nella sezione, riportati alla chiusura.</summary>
        public int Count { get; set; }

        public DiagSection(string module, string label)
        {
            _module = module;
            _label = label;
            BimDiag.Trace(_module, "> " + _label);
        }

        public void Dispose()
        {
            _sw.Stop();
            BimDiag.Trace(_module, $"< {_label} ({Count} el., {_sw.ElapsedMilliseconds} ms)");
        }
    }
}
