/*
 * Minimal base for language rows: own id, related record id and nation id.
 */
namespace WelraTor.Api.Models
{
    public class BaseLanguageRestModel
    {
        public int Oid { get; set; }
        public int RelatedOid { get; set; }
        public int NationOid { get; set; }
        
    }
}
