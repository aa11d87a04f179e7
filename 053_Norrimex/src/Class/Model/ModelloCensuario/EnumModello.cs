/*
 * Declares four enums, for operation type, operation state, unit type and practice state; each
 * member is numbered from zero in declaration order.
 */
namespace Norrimex.Class.Model.ModelloCensuario
{
    public enum TipoOperazione
    {
        Frazionamento,
        Accorpamento,
        Annessione,
        Trasformazione,
        VariazioneQualita,
        CambioCodice
    }

    public enum StatoOperazione
    {
        Bozza,
        Confermata,
        Validata
    }

    public enum TipoUnita
    {
        Particella,
        Fabbricato
    }

    public enum StatoPratica
    {
        InLavorazione,
        Completata,
        Esportata
    }
}
