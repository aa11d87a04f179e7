namespace RentaRo.Api.Models
{
    /// <summary>
    /// Righe (capitoli) di un prezzario: per Oid, oppure i figli di ParentOid, oppure, con
    /// ParentIsNull, i capitoli radice.
    /// </summary>
    public class PricingRowRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        public int PricingOid { get; set; }

        public int? Oid { get; set; }

        public int ParentOid { get; set; }

        public bool ParentIsNull { get; set; }
    }
}
