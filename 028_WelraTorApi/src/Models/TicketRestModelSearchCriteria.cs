namespace WelraTor.Api.Models
{
    /// <summary>
    /// Ticket filter that adds the project and the company.
    /// </summary>
    public class TicketRestModelSearchCriteria : ActivityRestModelSearchCriteria
    {
        public int ProjectOid { get; set; }
        

        /// <summary>
        /// Filtro per company, solo per operatori di sistema 
        /// </summary>
        public int? CompanyOid { get; set; }
    }
}
