using System.Collections.Generic;

namespace Norrimex.Class.Model.ModelloCensuario
{
    /// <summary>
    /// Variazione della qualità/classe di un'unità censuaria, senza cambio di identificativo
    /// né di tipo di unità.
    /// </summary>
    public sealed class VariazioneQualita : OperazioneCatastale
    {
        /// <inheritdoc/>
        public override TipoOperazione Tipo => TipoOperazione.VariazioneQualita;

        /// <summary>La voce censuaria prima della modificazione.</summary>
        public UnitaCatastale UnitaOriginale { get; set; }

        /// <summary>
        /// La voce censuaria risultante. Deve avere lo stesso
        /// <c>Identificativo.Numero</c> di <see cref="UnitaOriginale"/>: a differenza di un
        /// frazionamento, non c'è nessun cambio di identificativo.
        /// </summary>
        public UnitaCatastale UnitaVariata { get; set; }

        /// <inheritdoc/>
        public override IReadOnlyList<UnitaCatastale> GetOrigini()
            => UnitaOriginale != null ? [UnitaOriginale] : [];

        /// <inheritdoc/>
        public override IReadOnlyList<UnitaCatastale> GetRisultanti()
            => UnitaVariata != null ? [UnitaVariata] : [];

        /// <inheritdoc/>
        public override AnValidationResult Valida()
        {
            // Both null checks run before returning, so a dossier missing both units reports two
            // errors rather than stopping at the first.
            var result = new AnValidationResult();
            if (UnitaOriginale == null) result.AddError("Unità originale non specificata.");
            if (UnitaVariata == null) result.AddError("Unità variata non specificata.");

            // The identifier and type comparisons only run when both units exist; otherwise they
            // would dereference null.
            if (UnitaOriginale != null && UnitaVariata != null)
            {
                // The comparison is ordinal and case-sensitive, so numbers differing only in
                // letter case count as a change of identifier and are rejected.
                if (!string.Equals(UnitaOriginale.Identificativo.Numero, UnitaVariata.Identificativo.Numero))
                    result.AddError("VariazioneQualita richiede lo stesso identificativo di partenza e arrivo (per un cambio di identificativo usare Frazionamento o Accorpamento).");
                if (UnitaOriginale.Tipo != UnitaVariata.Tipo)
                    result.AddError("VariazioneQualita richiede lo stesso TipoUnita (per un cambio Particella↔Fabbricato usare Trasformazione).");
            }

            return result;
        }
    }
}
