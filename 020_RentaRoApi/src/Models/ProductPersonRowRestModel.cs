namespace RentaRo.Api.Models
{
    /// <summary>
    /// Riga prodotto collegata a una persona
    /// </summary>
    public class ProductPersonRowRestModel
    {
        public int Oid { get; set; }

        public int ProductOid { get; set; }

        public int PersonOid { get; set; }
    }
}
