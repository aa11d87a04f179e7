namespace GallaTra.Autocad.Wizard
{
    /// <summary>Frasi ricorrenti dei messaggi del wizard.</summary>
    internal static class Messaggi
    {
        public const string AzioneIrreversibile = "L'operazione non può essere annullata.";
        public const string ModificheNonApplicate = "Nessuna modifica è stata applicata.";
    }
}
