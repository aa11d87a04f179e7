namespace RentaRo.Api.Models
{
    /// <summary>
    /// Modello della tabella ShippingType
    /// </summary>
    public class ShippingTypeRestModel
    {
        public int Oid { get; set; }

        public string Code { get; set; }
    }
}
