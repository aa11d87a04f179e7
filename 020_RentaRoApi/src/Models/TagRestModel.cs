/*
 * Pairs a record id with its tag text, as plain data with no logic.
 */
using Newtonsoft.Json;

namespace RentaRo.Api.Models
{
    public class TagRestModel
    {
        #region Recordset
        /// <summary>
        /// Id
        /// </summary>
        public int Oid { get; set; }
        /// <summary>
        /// Value
        /// </summary>
        public string Tag { get; set; }
        #endregion
    }
}
