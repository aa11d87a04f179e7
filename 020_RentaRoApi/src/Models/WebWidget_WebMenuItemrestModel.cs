using Newtonsoft.Json;

namespace RentaRo.Api.Models
{
    /// <summary>
    /// Modello della tabella WebWidget_WebMenuItem
    /// </summary>
    public class WebWidget_WebMenuItemRestModel
    {
        #region WebWidget_WebMenuItem
        /// <summary>
        /// Id
        /// </summary>
        public int Oid { get; set; }
        /// <summary>
        /// Id da cui parte
        /// </summary>
        public int WebWidgetOid { get; set; }
        /// <summary>
        /// Id a cui arriva
        /// </summary>
        public int WebMenuItemOid { get; set; }
        #endregion
    }

    /// <summary>
    /// Search filter for widget to menu item links; a null property applies no filter on that
    /// field, so an empty criteria object matches all links.
    /// </summary>
    public class WebWidget_WebMenuItemRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        /// <summary>
        /// Ottiene o imposta Oid da cercare
        /// </summary>
        public int? Oid { get; set; }
        /// <summary>
        /// Ottiene o imposta il WebWidgetOid da ricercare
        /// </summary>
        public int? WebWidgetOid { get; set; }
        /// <summary>
        /// Ottiene o imposta il WebMenuItemOid da ricercare
        /// </summary>
        public int? WebMenuItemOid { get; set; }
    }
}
