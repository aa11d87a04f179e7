namespace Norrimex
{
    /// <summary>
    /// Tipi dei poligoni della proposta nel motore (AnJobs.AnPolygon.Type): particella del foglio,
    /// fabbricato e fabbricato annesso.
    /// </summary>
    public enum AnType
    {
        FOGLIO_SANA = AnJobs.Analist.ePrpParticella,
        FABBR_SANA = AnJobs.Analist.ePrpFabbricato,
        FABBR_SANA_ANNESSO = AnJobs.Analist.ePrpFabbricatoAnn
    }
}
