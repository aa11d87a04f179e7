/*
 * Links a record, by RelatedOid, to a nation by NationOid.
 */
namespace RentaRo.Api.Models
{
    public class BaseLanguageRestModel
    {
        public int Oid {  get; set; }
        public int RelatedOid { get; set; }   
        public int NationOid { get; set; }
    }
}
