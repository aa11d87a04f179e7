namespace RentaRo.Api.Models
{
    /// <summary>
    /// Ricerca di voci in un prezzario
    /// </summary>
    public class PricingSearchRestModel : BaseSearchCriteriaRestModel
    {
        public int PricingOid { get; set; }

        public string Text { get; set; }
    }
}
