namespace Norrimex
{
    /// <summary>
    /// Riga 0 del libretto Pregeo: data (anno), protocollo, comune, foglio, mappali, tecnico,
    /// qualifica, provincia e tipo di atto (ordinario o modello).
    /// </summary>
    public class AnRiga0
    {
        public string Anno { get; set; } = "";
        public string Protocollo { get; set; } = "";
        public string CodeComune { get; set; } = "";
        public string Foglio { get; set; } = "";
        public string Mappale { get; set; } = "";
        public string Tecnico { get; set; } = "";
        public string Qualifica { get; set; } = "";
        public string Provincia { get; set; } = "";
        public bool IsOrdinaria { get; set; } = true;

        public void SetRiga0(string csData, string csProtocollo, string csCodeComune, string csFoglio, string csMappale,
            string csTecnico, string csQualifica, string csProvincia, bool bIsOrdinaria)
        {
            Anno = csData;
            Protocollo = csProtocollo;
            CodeComune = csCodeComune;
            Foglio = csFoglio;
            Mappale = csMappale;
            Tecnico = csTecnico;
            Qualifica = csQualifica;
            Provincia = csProvincia;
            IsOrdinaria = bIsOrdinaria;
        }
    }
}
