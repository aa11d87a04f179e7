using System.Text.Json;

namespace Norrimex.Class.Model.ModelloCensuario
{
    /// <summary>
    /// Scrive un log append-only JSONL con le fasi del processo
    /// durante l'importazione o la validazione.
    /// </summary>
    public static class AnProcessStateWriter
    {
        /// <summary>
        /// Used whenever cartella is null, empty or whitespace.
        /// </summary>
        public const string CartellaDefault = @"C:\Melbelix Group\pregeotmp";

        private const string NomeFileLog = "stato-processo.jsonl";

        /// <summary>
        /// Registra una fase di processo senza interrompere il flusso applicativo in caso di
        /// errori su disco.
        /// </summary>
        public static void Registra(string fase, object? payload = null, string? cartella = null)
        {
            // Every failure, including directory creation, serialization and file locks, is
            // swallowed, so a log call never throws.
            try
            {
                var cartellaDestinazione = string.IsNullOrWhiteSpace(cartella)
                    ? CartellaDefault
                    : cartella;

                // CreateDirectory does nothing if the folder already exists, so it is safe to call
                // on every entry.
                Directory.CreateDirectory(cartellaDestinazione);

                var percorsoFile = Path.Combine(cartellaDestinazione, NomeFileLog);
                // Each line records the UTC time and the process id, so entries from concurrent
                // sessions in one file can be told apart.
                var voce = new
                {
                    dataUtc = DateTime.UtcNow,
                    pid = Environment.ProcessId,
                    fase,
                    payload
                };

                // Ogni scrittura è un singolo append JSONL.
                File.AppendAllText(
                    percorsoFile,
                    JsonSerializer.Serialize(voce) + Environment.NewLine);
            }
            catch
            {
                // Il log non deve diventare un fallimento dell'importazione.
            }
        }
    }
}
