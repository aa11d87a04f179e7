namespace RentaRo.Api.Models
{
    /// <summary>
    /// Modello per la lista di copie del progetto
    /// </summary>
    public class CDEProjectProjectRestModel
    {
        /// <summary>
        /// Oid della copia
        /// </summary>
        public int Oid { get; set; }

        /// <summary>
        /// Oid del progettotorgente
        /// </summary>
        public int FromProjectOid { get; set; }

        /// <summary>
        /// Oid del progetto destinazione
        /// </summary>
        public int ToProjectOid { get; set; }

        /// <summary>
        /// Nome del progetto al momento della copia
        /// </summary>
        public string NameToProject { get; set; }

        /// <summary>
        /// Descrizione del progetto al momento della copia
        /// </summary>
        public string DescriptionToProject { get; set; }
    }
}
