using System.Collections.Generic;

namespace Norrimex.Class.Model.ModelloCensuario
{
    /// <summary>
    /// Esito di una validazione: elenco di errori bloccanti e di avvisi.
    /// </summary>
    public sealed class AnValidationResult
    {
        /// <summary>
        /// Errors and warnings keep insertion order, and duplicates are kept, so merged results
        /// list every message from every source.
        /// </summary>
        public List<string> Errors { get; } = [];
        public List<string> Warnings { get; } = [];

        /// <summary>True se non ci sono errori.</summary>
        public bool IsValid => Errors.Count == 0;

        /// <summary>True se c'è almeno un avviso.</summary>
        public bool HasWarnings => Warnings.Count > 0;

        public void AddError(string message) => Errors.Add(message);

        public void AddWarning(string message) => Warnings.Add(message);

        /// <summary>Accoda errori e avvisi di <paramref name="other"/>.</summary>
        public void Merge(AnValidationResult other)
        {
            // Merge appends without removing duplicates; merging the same result twice doubles its
            // messages.
            Errors.AddRange(other.Errors);
            Warnings.AddRange(other.Warnings);
        }

        public override string ToString()
        {
            // Errors take precedence: a result with errors is reported as invalid even when it
            // also has warnings.
            if (!IsValid) return $"Non valido: {Errors.Count} errori, {Warnings.Count} avvisi";
            if (!HasWarnings) return "Valido";
            return $"Valido con {Warnings.Count} avvisi";
        }
    }
}
