/*
 * Holds fixed quality codes, a numeric threshold, a mapping tag and the row codes each operation
 * type accepts. The two methods read these values: one checks a row code against the code set for
 * an operation's runtime type, and the other tests a quality code against the two urban-building
 * codes.
 */
namespace Norrimex.Class.Model.ModelloCensuario
{
    /// <summary>
    /// Costanti normative e codici di riga attesi per tipo di operazione catastale.
    /// </summary>
    internal static class AnCatastoConstants
    {
        internal const string QUALITA_ENTE_URBANO = "282";

        internal const string QUALITA_FABBRICATO_PROMISCUO = "278";

        internal const string QUALITA_RELITTO_ENTE_URBANO_DOC = "450";

        internal const string QUALITA_NON_CLASSATA = "000";

        internal const int SOGLIA_QUALITA_SENZA_CLASSE = 129;

        internal const string TIPOLOGIA_MAPPALE_PER_VARIAZIONE = "TM";

        /// <summary>
        /// Keys are exact runtime types, and each code set ignores case. Types without an entry,
        /// such as Frazionamento or CambioCodice, accept no codes.
        /// </summary>
        internal static readonly IReadOnlyDictionary<Type, IReadOnlyCollection<string>> CODICI_RIGA_ATTESI_PER_OPERAZIONE =
            new Dictionary<Type, IReadOnlyCollection<string>>
            {
                [typeof(Accorpamento)] = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
                {
                    "O",
                    "S",
                    "V",
                    "C"
                },
                [typeof(Annessione)] = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
                {
                    "O",
                    "S",
                    "V"
                },
                [typeof(Trasformazione)] = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
                {
                    "O",
                    "V"
                },
                [typeof(VariazioneQualita)] = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
                {
                    "O",
                    "V"
                }
            };

        /// <summary>
        /// Returns false for a null operation or for a type with no entry. Otherwise the result is
        /// case-insensitive set membership: for example, Accorpamento with "c" gives true and
        /// Trasformazione with "S" gives false.
        /// </summary>
        internal static bool IsCodiceRigaAttesoPerOperazione(OperazioneCatastale? operazione, string? codiceRiga)
        {
            return operazione != null
                   && CODICI_RIGA_ATTESI_PER_OPERAZIONE.TryGetValue(operazione.GetType(), out var codiciAttesi)
                   && codiciAttesi.Contains(codiceRiga!);
        }

        internal static bool IsImmobileUrbano(string? qualita)
        {
            // Uses exact ordinal equality, so null, " 282" and similar padded values give false.
            return qualita == QUALITA_ENTE_URBANO || qualita == QUALITA_FABBRICATO_PROMISCUO;
        }
    }
}
