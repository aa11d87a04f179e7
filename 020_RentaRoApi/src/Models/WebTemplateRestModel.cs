using RentaRo.Api.Support;
using Newtonsoft.Json;

namespace RentaRo.Api.Models
{
    /// <summary>
    /// Modello della tabella WebTemplate
    /// </summary>
    public class WebTemplateRestModel
    {
        #region Configuration

        /// <summary>
        /// Tipologia del template
        /// </summary>
        public enum eTypology
        {
            /// <summary>
            /// Sito
            /// </summary>
            SITE = 0,
            /// <summary>
            /// Admin
            /// </summary>
            ADMIN = 1
        }
        #endregion

        #region WebTemplate
        /// <summary>
        /// Id
        /// </summary>
        public int Oid { get; set; }
        /// <summary>
        /// Nome
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Percorso cartella template
        /// </summary>
        public string Directory { get; set; }
        /// <summary>
        /// Tipologia
        /// </summary>
        public eTypology Typology { get; set; }
        /// <summary>
        /// Se e' il template di default
        /// </summary>
        public bool Default { get; set; }
        /// <summary>
        /// Parametri da passare alla pagina in formato JSON. ES: {"parOne":"11", "parTwo":"HelloWord"}
        /// </summary>
        public string Params { get; set; }
        /// <summary>
        /// Config
        /// </summary>
        public string Config { get; set; }
        #endregion
    }
}
