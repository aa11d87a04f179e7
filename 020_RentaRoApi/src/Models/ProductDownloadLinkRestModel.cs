namespace RentaRo.Api.Models
{
    /// <summary>
    /// Link di download collegato a un prodotto
    /// </summary>
    public class ProductDownloadLinkRestModel
    {
        public int Oid { get; set; }

        public int ProductOid { get; set; }

        public string Link { get; set; }
    }
}
