namespace RentaRo.Api.Models
{
    /// <summary>
    /// Prezzario
    /// </summary>
    public class PricingBaseRestModel
    {
        public int Oid { get; set; }

        public string Name { get; set; }
    }
}
