namespace RentaRo.Api.Models
{
    /// <summary>
    /// Modello per la ricerca delle copie di un progetto
    /// </summary>
    public class CDEProjectProjectRestModelSearchCriteria:BaseSearchCriteriaRestModel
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
    }
}
