using System.Collections.Generic;

namespace EvroTec.Nav.UI
{
    // ============================================================
    // DisciplinaDescriptor + Registry
    // ============================================================
    // La mappatura disciplina -> chiave della property BIM e' isolata in una
    // tabella esplicita, cosi' il WbsHost non contiene nomi di discipline.

    /// <summary>
    /// Descrittore di una disciplina disponibile per l'assegnazione dal Nav.
    /// PropertyKey e' la chiave della property BIM (es. "Acustico.StructureId")
    /// che il WbsHost interroga per calcolare lo stato di assegnazione degli elementi.
    /// </summary>
    public sealed record DisciplinaDescriptor(string Nome, string PropertyKey);

    /// <summary>
    /// Tabella statica delle discipline disponibili dal Nav. Aggiungere una nuova
    /// disciplina significa aggiungere una voce a questa tabella.
    /// </summary>
    public static class DisciplinaRegistry
    {
        /// <summary>
        /// Each Nome is used as a dictionary key in WbsHost, so two entries with the same Nome
        /// overwrite each other. A Nome can only be processed if it also has an entry in
        /// ElaboraPerDisciplina; otherwise processing just prints a message. Every entry adds one
        /// batch property query per refresh.
        /// </summary>
        public static readonly IReadOnlyList<DisciplinaDescriptor> Disponibili = new List<DisciplinaDescriptor>
        {
            new("Acustica", "Acustico.StructureId")
        };
    }
}
