using System;

namespace RentaRo.Api.Models
{
    public class CartRowRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        public int? Oid { get; set; } = null;

        public int? CartOid { get; set; } = null;

        public int? ProductOid { get; set; } = null;

        /// <summary>
        /// Riferimento alla riga genitore nel caso di varianti dello stesso prodotto.
        /// Se la riga è genitore e nn inserita come variante questo parametro è uguale a zero. Se null non verrà tenuto in considerazione
        /// </summary>
        public int? ParentOid { get; set; } = 0;


        public DateTime? EntryFrom { get; set; } = null;

        public DateTime? EntryTo { get; set; } = null;

        public DateTime? UpdateFrom { get; set; } = null;

        public DateTime? UpdateTo { get; set; } = null;
    }
}
