namespace RentaRo.Api.Models
{
    /// <summary>
    /// Capitolo o voce di un prezzario; IDPAR e' l'Oid del capitolo padre, 0 per un capitolo radice.
    /// </summary>
    public class PricingChapterBaseRestModel
    {
        public int Oid { get; set; }

        public int IDPAR { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }
    }
}
