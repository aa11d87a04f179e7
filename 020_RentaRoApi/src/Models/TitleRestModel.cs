using RentaRo.Api.Support;
using Newtonsoft.Json;

namespace RentaRo.Api.Models
{
    /// <summary>
    /// Modello della tabella Title
    /// </summary>
    public class TitleRestModel
    {
        #region Title
        /// <summary>
        /// Id
        /// </summary>
        public int Oid { get; set; }
        /// <summary>
        /// Designazione
        /// </summary>
        public string Value { get; set; }
        /// <summary>
        /// Stato del titolo
        /// </summary>
        public Support.Support.eState State { get; private set; }
        /// <summary>
        /// Titolo selezionato
        /// </summary>
        public string SelectedTitle { get; set; }
        #endregion
    }
}
