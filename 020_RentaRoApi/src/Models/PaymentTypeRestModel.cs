namespace RentaRo.Api.Models
{
    /// <summary>
    /// Modello della tabella PaymentType
    /// </summary>
    public class PaymentTypeRestModel
    {
        public int Oid { get; set; }

        public string Code { get; set; }
    }
}
